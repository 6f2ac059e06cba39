/*
 * Shows a fixed, localized explanation with one OK button. Pressing it plays the click sound,
 * destroys the panel, and then invokes the optional close delegate with the panel.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class FragmentExplanationModalPanel : ModalPanel
    {
        public delegate void CloseButtonDelegate(ModalPanel modalPanel);

        public CloseButtonDelegate closeButtonDelegate;

        public MeshText TitleText;
        public MeshText Description;
        public MeshText OkButtonText;

        public void InitPanel()
        {
            // The description and title use the keys already set on their MeshTexts, while the
            // button text always uses the "OK" key.
            SetLanguage();
        }

        public void SetLanguage()
        {
            LocalizationModel.Instance.LocalizeMeshText(Description);
            LocalizationModel.Instance.LocalizeMeshText(TitleText);
            OkButtonText.Text = LocalizationModel.Instance.GetLocalizedString("OK");
        }

        public void ClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            HideAndDestroyPanel();
            if (closeButtonDelegate != null)
            {
                closeButtonDelegate.Invoke(this);
            }
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }
    }
}
