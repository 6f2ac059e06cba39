/*
 * Collects a free-text support message and passes it to the rating panel given to InitPanel, whose
 * SendMail sends it. That reference must be set before either button is used, because both paths
 * call into it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Telvano.TapHero
{
    public class SupportModalPanel : ModalPanel
    {
        public MeshText TitleText;
        public MeshText DescriptionText;
        public MeshText PlaceHolderText;
        public MeshText ButtonText;

        public TMP_InputField InputField;

        private CalificationModalPanel m_CalificationPanel;

        public void InitPanel(CalificationModalPanel calificationModalPanelReference)
        {
            UpdateLanguage();
            m_CalificationPanel = calificationModalPanelReference;
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(TitleText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(DescriptionText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(PlaceHolderText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(ButtonText);
        }

        public void SendMail()
        {
            // The text is passed exactly as typed, and an empty string is allowed.
            string sMessage = InputField.text;
            m_CalificationPanel.SendMail(sMessage);
            SoundModel.Instance.Play(SoundEnum.Button);
            Destroy();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        public void SmallClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            // Closing clears the field and still goes through SendMail, so an empty message is
            // handed to the rating panel.
            InputField.text = string.Empty;
            SendMail();
            HideAndDestroyPanel();
        }
    }
}
