/*
 * Buy-amulet row in the gizmo list: it shows the next gizmo's fragment cost, enables its button
 * only when the player has enough fragments, and tells the gizmos panel to update the shop alert
 * tab. Fragment updates are followed from Awake and language changes from Start, and both are
 * removed in OnDestroy. A press asks the gizmo model to buy and, on success, rebuilds the gizmo
 * list while keeping the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class BuyAmuletItem : MonoBehaviour
    {
        #region Editor Properties
        public MeshText Cost;
        public MeshText BuyAmuletLabel;
        public Button BuyButton;
        public Image ButtonBackgroundImage;
        public Sprite EnabledBackground;
        public Sprite DisabledBackground;


        #endregion

        #region Unity Methods
        private void Awake()
        {
            GameController.FragmentUpdateDelegate += FragmentUpdateHandler;
        }

        private void OnDestroy()
        {
            GameController.FragmentUpdateDelegate -= FragmentUpdateHandler;
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        private void Start()
        {
            Refresh();
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        #endregion

        #region Button Actions
        /// <summary>
        /// Method activated when player presses the button to buy an amulet.
        /// </summary>
        public void ButtonPressed()
        {
            // BuyGizmo's result decides between rebuilding the list with the new gizmo plus a
            // spawn sound, and an error sound.
            if (GizmoModel.Instance.BuyGizmo())
            {
                MenuInstances.Instance.GizmosPanel.LoadScrollList(true);
                //Sound Buy gizmo
                SoundModel.Instance.Play(SoundEnum.AllySpawn, true);
            }
            else
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
            }
        }

        #endregion

        #region Update methods
        /// <summary>
        /// Refreshes the UI and Button.
        /// </summary>
        void Refresh()
        {
            UpdateLanguage();
            FragmentUpdateHandler();
        }

        /// <summary>
        /// Handles the display of the affordability of the buy item button. 
        /// </summary>
        void FragmentUpdateHandler()
        {
            // Events arriving while either model is missing leave the cost text and button
            // unchanged.
            if (GizmoModel.Instance == null || PlayerModel.Instance == null)
                return;

            Cost.Text = Utils.ShowDoubleInShortString(GizmoModel.Instance.NextGizmoCost);

            // Equal cost and fragments counts as affordable, e.g. cost 500 with 500 fragments
            // enables the button.
            if(GizmoModel.Instance.NextGizmoCost <= PlayerModel.Instance.Fragments)
            {
                BuyButton.enabled = true;
                // Called after setting enabled because the panel reads BuyButton.enabled to set
                // the gizmos shop tab alert.
                MenuInstances.Instance.GizmosPanel.NewIconChanged();
            }
            else
            {
                BuyButton.enabled = false;
                MenuInstances.Instance.GizmosPanel.NewIconChanged();
            }

            ButtonBackgroundImage.sprite = !BuyButton.enabled ? DisabledBackground : EnabledBackground;
        }

		/// <summary>
		/// Updates the language for both buy button's text.
		/// </summary>
		public void UpdateLanguage()
        {
            LocalizationModel.Instance.LocalizeMeshText(BuyAmuletLabel);
        }
        #endregion
    }
}
