using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The level-up multiplier bar of the player and allies lists: buy x1, x10, x100 or as many levels as the gold pays (max).
    /// </summary>
    public class MultiplicatorBarItem : MonoBehaviour
    {
        #region PUBLIC_PROPERTIES

        /// <summary>
        /// Levels bought by one press: 1, 10 or 100; 0 while IsMax.
        /// </summary>
        public int Factor { get; private set; } = 1;

        /// <summary>
        /// Buys as many levels as the gold pays.
        /// </summary>
        public bool IsMax { get; private set; }

        #endregion

        #region PUBLIC_METHODS

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called by the x1, x10 and x100 buttons.
        /// </summary>
        public void SelectFactor(int factor)
        {
            Factor = factor;
            IsMax = false;
            FactorChanged();
        }

        /// <summary>
        /// Called by the max button.
        /// </summary>
        public void SelectMax()
        {
            Factor = 0;
            IsMax = true;
            FactorChanged();
        }

        #endregion

        #region PRIVATE_METHODS

        private void FactorChanged()
        {
            SoundModel.Instance.Play(SoundEnum.Button);

            // The lists on screen show their prices again with the new factor.
            foreach (Panel panel in FindObjectsOfType<Panel>())
            {
                if (panel.isActiveAndEnabled)
                {
                    panel.RefreshButtonPriceFactored();
                }
            }
        }

        #endregion
    }
}
