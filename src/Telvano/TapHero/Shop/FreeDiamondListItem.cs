/*
 * Shop row offering free diamonds. It localizes its title, button and description on Start and
 * again whenever the language changes, and it sets the button's state and tint once. A press only
 * plays the error sound.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class FreeDiamondListItem : PerkBaseListItem
    {
        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            UpdateLanguage();
            UpdateUI();
        }
        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }
        void UpdateLanguage()
        {
            Title.Text = LocalizationModel.Instance.GetLocalizedString("FREE_DIAMONDS_TITLE");
            ButtonText.Text = LocalizationModel.Instance.GetLocalizedString("FREE_DIAMONDS_BUTTON");
            Description.Text = LocalizationModel.Instance.GetLocalizedString("FREE_DIAMONDS_DESCRIPTION");
        }
        void UpdateUI()
        {
            // With adsAvailable set to false, the first branch runs: the button stays interactable
            // and is tinted gray.
            var adsAvailable = false;
            if (!adsAvailable)
            {
                
                Button.interactable = true;
                Button.GetComponent<UnityEngine.UI.Image>().color = Color.gray;
            }
            else
            {
                Button.interactable = false;
                Button.GetComponent<UnityEngine.UI.Image>().color = new Color32(122, 178, 255, 255);
            }
        }
        protected override void ButtonAction()
        {
            SoundModel.Instance.Play(SoundEnum.UIError);
        }

    }
}
