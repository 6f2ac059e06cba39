/*
 * A name-change modal that cannot be dismissed until a new name has been accepted. Typed names
 * longer than two characters go to PlayfabManager.UpdateDisplayName. SendNewNameResponse counts
 * the reply as success only when it matches the input field. On success it stores the name in
 * PlayerModel, raises the global language-changed event so other views redraw, and closes the
 * panel. m_NameSetted switches the send button from submitting to closing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace Telvano.TapHero
{
    public class ChangeNameModalPanel : ModalPanel
    {
        public MeshText ChangeNameTitle = null;
        public MeshText CurrentPlayerName = null;
        public MeshText EnterText = null;
        public TMP_InputField NewPlayerName = null;
        public MeshText InstructionsText = null;
        public MeshText SendOKText = null;


        public System.Action closeButtonDelegate = null;

        private bool m_NameSetted;
        /// <summary>
        /// ToString of each value gives its name, for example SEND gives "SEND", which is assigned
        /// to MeshText.Localization as the key.
        /// </summary>
        enum ChangeNamePanelLocalizations { NEW_NAME_TEXT, NEW_NAME_TAKEN, NEW_NAME_NOINTERNET, SEND, OK };

        protected override void Start()
        {
            base.Start();
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            // Until a name is accepted, the flag keeps the panel from closing.
            m_NameSetted = false;
        }

        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            base.OnDestroy();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        public void SmallClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            // Before a name is accepted this only plays the sound; the panel stays open and the
            // callback does not run.
            if (m_NameSetted)
            {
                HideAndDestroyPanel();
                if(closeButtonDelegate != null)
                {
                    closeButtonDelegate();
                }
            }
        }

        public void InitPanel()
        {
            // Keys are set before UpdateLanguage so that localization picks them up.
            InstructionsText.Localization = ChangeNamePanelLocalizations.NEW_NAME_TEXT.ToString();
            SendOKText.Localization = ChangeNamePanelLocalizations.SEND.ToString();

            UpdateLanguage();

            // Focuses the input field so the player can type right away.
            NewPlayerName.ActivateInputField();
        }

        public void NewNameValueChanged()
        {
            // The button reads OK when the field equals the current name and SEND otherwise. This
            // label does not change what SendOKButtonPressed does; that depends only on
            // m_NameSetted.
            if (Singleton<PlayerModel>.Instance.PlayerInfo.Name.Equals(NewPlayerName.text))
            {
                SendOKText.Localization = ChangeNamePanelLocalizations.OK.ToString();
                Singleton<LocalizationModel>.Instance.LocalizeMeshText(SendOKText);
            }
            else
            {
                SendOKText.Localization = ChangeNamePanelLocalizations.SEND.ToString();
                Singleton<LocalizationModel>.Instance.LocalizeMeshText(SendOKText);
            }
        }

        public void SendOKButtonPressed()
        {
            if (!m_NameSetted)
            {
                UpdateDisplayName();
            }
            else
            {
                SmallClosePressed();
            }
        }

        private void UpdateDisplayName()
        {
            string nameModif = NewPlayerName.text;

            // Three or more characters are sent: "ab" is rejected here with a notification and an
            // error sound, while "abc" goes to the server.
            if(nameModif.Length > 2)
            {
                RenmeNex.PlayfabManager.Instance.UpdateDisplayName(nameModif, SendNewNameResponse);
            }
            else
            {
                Debug.LogWarning("NAME TOO SHORT. MUST BE BETWEEN 3 AND 25 CHARACTERS");
                Singleton<NotificationsPanel>.Instance.ShowLocalizedText("NOTIFICATION_NAME_SHORT", NotificationType.Alert);
                SoundModel.Instance.Play(SoundEnum.UIError);
            }
        }

        /// <summary>
        /// Invokes the static delegate directly, which runs every subscriber, including this
        /// panel's UpdateLanguage added in Start.
        /// </summary>
        private void UpdateNameUI()
        {
            //Update ui name
            LocalizationModel.LanguageChangedDelegate();
        }

        private void SendNewNameResponse(string name)
        {
            // Success is judged by comparing the returned name with the field's current text, so a
            // reply arriving after the player has edited the field is treated as a failure.
            if(name.Equals(NewPlayerName.text))
            {
                Singleton<PlayerModel>.Instance.UpdatePlayerName(name);
                InstructionsText.Localization = ChangeNamePanelLocalizations.NEW_NAME_TEXT.ToString();
                SendOKText.Localization = ChangeNamePanelLocalizations.OK.ToString();

                UpdateLanguage();
                SoundModel.Instance.Play(SoundEnum.PanelIn);

                Singleton<NotificationsPanel>.Instance.ShowLocalizedText("NOTIFICATION_NAME_OK", NotificationType.Normal);

                // The flag is set before SmallClosePressed below, so that call actually closes the
                // panel and fires the callback.
                m_NameSetted = true;

                UpdateNameUI();

                SmallClosePressed();
            }
            else
            {
                Debug.LogWarning("NO SE HA PODIDO CAMBIAR EL NOMBRE!");
                Singleton<NotificationsPanel>.Instance.ShowLocalizedText("NOTIFICATION_NAME_ERROR", NotificationType.Error);
                SoundModel.Instance.Play(SoundEnum.UIError);
            }
        }

        private void SendNewNameResponseFail()
        {
            // Swaps the instruction key, then re-localizes only that text.
            InstructionsText.Localization = ChangeNamePanelLocalizations.NEW_NAME_NOINTERNET.ToString();
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(InstructionsText);
        }

        private void SendNewNameResponseTaken()
        {
            InstructionsText.Localization = ChangeNamePanelLocalizations.NEW_NAME_TAKEN.ToString();
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(InstructionsText);
        }

        protected override void UpdateLanguage()
        {
            UpdatePanel();
        }

        public void UpdatePanel()
        {
            LocalizationModel lm = Singleton<LocalizationModel>.Instance;
            lm.LocalizeMeshText(ChangeNameTitle);
            lm.LocalizeMeshText(EnterText);
            var name = Singleton<PlayerModel>.Instance.PlayerInfo.Name;
            // Falls back to the localized DEFAULT_NAME when the name is null or empty. It writes
            // UIText directly, so the MeshText's cached string is not updated.
            CurrentPlayerName.UIText.text = name != string.Empty && name != null ? name : Singleton<LocalizationModel>.Instance.GetLocalizedString("DEFAULT_NAME");
            lm.LocalizeMeshText(InstructionsText);
            lm.LocalizeMeshText(SendOKText);
        }
    }
}
