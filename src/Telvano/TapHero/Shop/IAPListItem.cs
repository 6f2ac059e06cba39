/*
 * Shop row for one in-app purchase pack. InitializeIAP stores the pack, fills its texts with fixed
 * key strings, and gives the 150- and 500-diamond packs a pulsing badge. A press runs the base
 * action, then plays the error sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class IAPListItem : PerkBaseListItem
    {
        public Image      BestValue;
        public SpriteText BestValueText;

        IAPItem           m_item;
        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        public void InitializeIAP(IAPItem item, PerksPanel panel)
        {
            m_item = item;
            Description.Text = "IAP_DESC";
            ButtonPrice.Text = "IAP_PRICE";

            // The 150-diamond pack is marked most popular and the 500-diamond pack best value;
            // every other pack has its badge hidden.
            var tier3 = IAPItem._500Diamonds;
            var tier2 = IAPItem._150Diamonds;

            if (item == tier2)
            {
                BestValueText.Text = LocalizationModel.Instance.GetLocalizedString("MOST_POPULAR");
                // Scales the badge to 1.12 times its size over 0.5 seconds and back, looping with
                // an elastic ease-out.
                LeanTween.scale(BestValue.gameObject, Vector3.one * 1.12f, 0.5f).setLoopPingPong().setEaseOutElastic();
            }
            else if (item == tier3)
            {
                BestValueText.Text = LocalizationModel.Instance.GetLocalizedString("BEST_VALUE");
                LeanTween.scale(BestValue.gameObject, Vector3.one * 1.12f, 0.5f).setLoopPingPong().setEaseOutElastic();
            }
            else
            {
                BestValue.gameObject.SetActive(false);
            }

            UpdateLanguage();
        }

        void UpdateLanguage()
        {
        }

        protected override void ButtonAction()
        {
            base.ButtonAction();
            SoundModel.Instance.Play(SoundEnum.UIError);
        }
    }
}
