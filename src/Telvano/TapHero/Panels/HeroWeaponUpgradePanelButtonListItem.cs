/*
 * Button row for weapon upgrades whose button and badge texts are relocalized at Start and on
 * every language change. HandleInfoPanelButton hides the "new" badge when it is showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class HeroWeaponUpgradePanelButtonListItem : MonoBehaviour
    {
        public Button infoPanelButton;
        public GameObject newSpriteGO;
        public SpriteText buttonText;
        public SpriteText newIconText;

        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += HandleLanguageChanged;
            HandleLanguageChanged();
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= HandleLanguageChanged;
        }

        void HandleLanguageChanged()
        {
            buttonText.Text = LocalizationModel.Instance.GetLocalizedString("WEAPONS_UPGRADES");
            newIconText.Text = LocalizationModel.Instance.GetLocalizedString("NEW");
        }

        protected virtual void HandleInfoPanelButton()
        {
            // Returns early when the badge is not active in the hierarchy, which includes the case
            // where a parent is inactive.
            if(!newSpriteGO.activeInHierarchy)
                return;

            newSpriteGO.SetActive(false);
        }

    }
}
