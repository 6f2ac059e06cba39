using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// A sub panel shown docked inside a DockablePanel: a scrolling list of items under m_Content,
    /// with the bonus and subtitle the dock shows above it.
    /// </summary>
    public abstract class Panel : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        /// <summary>
        /// The scroll list content: the list items live under it.
        /// </summary>
        public Transform m_Content;

        [Header("DOCK TITLES")]
        public bool HasBonus;
        public string BonusLocalization = string.Empty;
        public bool HasSubTitle;
        public string SubTitleLocalization = string.Empty;

        #endregion

        #region PUBLIC_PROPERTIES

        /// <summary>
        /// The bonus value shown by the dock beside BonusLocalization.
        /// </summary>
        public string BonusValue { get; protected set; } = string.Empty;

        #endregion

        #region PUBLIC_METHODS

        public virtual void Initialize()
        {
            DefaultContentPosition();
        }

        /// <summary>
        /// Refreshes the prices after the multiplier (x1, x10, x100, max) changed.
        /// </summary>
        public abstract void RefreshButtonPriceFactored();

        /// <summary>
        /// Refreshes the buttons' states when the panel comes to the screen.
        /// </summary>
        public abstract void RefreshButtonsAnimation();

        /// <summary>
        /// Scrolls the list back to its start.
        /// </summary>
        public void DefaultContentPosition()
        {
            RectTransform content = m_Content as RectTransform;
            if (content != null)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
            }
        }

        #endregion

        #region PROTECTED_METHODS

        /// <summary>
        /// Puts a list item (already instantiated) at the end of the list.
        /// </summary>
        /// <param name="item">The list item.</param>
        /// <param name="resetScale">Gives the item its prefab scale back once under the content.</param>
        protected GameObject AddItem(GameObject item, bool resetScale = false)
        {
            item.transform.SetParent(m_Content);
            if (resetScale)
            {
                item.transform.localScale = Vector3.one;
            }
            return item;
        }

        /// <summary>
        /// Destroys every list item, but the one to keep if given.
        /// </summary>
        protected void ClearItems(GameObject keep = null)
        {
            Transform[] children = new Transform[m_Content.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = m_Content.GetChild(i);
            }

            foreach (Transform child in children)
            {
                if (child.gameObject != keep)
                {
                    RemoveItem(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Takes an item out of the list and destroys it.
        /// </summary>
        protected void RemoveItem(GameObject item)
        {
            if (item == null)
                return;

            item.transform.SetParent(null);
            Destroy(item);
        }

        #endregion
    }
}
