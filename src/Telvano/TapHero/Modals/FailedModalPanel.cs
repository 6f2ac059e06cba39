/*
 * Shows a localized failure message with an OK button that plays the click sound and destroys the
 * panel. The panel subscribes to language changes in Start and unsubscribes in OnDestroy, and on
 * each change it re-localizes the title, OK label and description from the keys stored on those
 * texts.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class FailedModalPanel : ModalPanel
    {
        public MeshText Title;
        public MeshText OkLabel;
        public MeshText Description;

        protected override void Start()
        {
            base.Start();
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        public void InitPanel(string title, string description)
        {
            // The keys are stored in each MeshText's Localization field so that UpdateLanguage can
            // re-localize the text later without the original arguments.
            Title.Localization = title;
            LocalizationModel.Instance.LocalizeMeshText(Title);
            Description.Localization = description;
            LocalizationModel.Instance.LocalizeMeshText(Description);
        }

        public void OkButtonPressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            HideAndDestroyPanel();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            LocalizationModel.Instance.LocalizeMeshText(Title);
            LocalizationModel.Instance.LocalizeMeshText(OkLabel);
            LocalizationModel.Instance.LocalizeMeshText(Description);
        }
    }
}
