/*
 * A rating modal with five clickable stars. Awake builds the stars with indexes 1 to 5 and keeps
 * the vote button disabled until a star is picked. SetCurrentStar fills the stars up to the chosen
 * one and stores the score. Vote sends scores of 3 or less to a support panel, and sends higher
 * scores to the store listing and marks the player as voted. SendMail emails the score, the
 * PlayFab ID and a description over SMTP, then closes the panel.
 */
using Telvano.TapHero;
using RenmeNex;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class CalificationModalPanel : ModalPanel
    {
        private List<CalificationStar> m_Stars = new List<CalificationStar>();
        public Transform StarsPanel;
        public Sprite SelectedStar;
        public Sprite DisabledStar;
        public GameObject StarPrefab;
        public MeshText TitleText;
        public MeshText NoVoteText;
        public MeshText VoteLaterText;
        public MeshText VoteText;
        public MeshText DescriptionText;
        public Button VoteButton;
        public string MailHost = "smtp.strato.com";
        public int MailPort = 587;

        private int m_CurrentStar;
        private string m_VoteDescription;

        protected override void Awake() {
            base.Awake();
            // Indexes start at 1, so each star's index equals the score it stands for.
            for(int i = 1; i < 6; i++)
            {
                var starObj = Instantiate(StarPrefab, StarsPanel);
                var star = starObj.GetComponent<CalificationStar>();
                star.Init(i, DisabledStar, this);
                m_Stars.Add(star);
            }
            m_VoteDescription = string.Empty;

            // Keeps Vote unreachable until SetCurrentStar sets a score, so the default
            // m_CurrentStar of 0 is never submitted.
            VoteButton.interactable = false;
        }

        //Called from each star, when this is clicked
        public void SetCurrentStar(int starIndex)
        {
            foreach (var star in m_Stars)
            {
                // Example: clicking star 3 shows stars 1 to 3 as selected and stars 4 to 5 as
                // disabled.
                if(star.Index <= starIndex)
                {
                    star.SetSprite(SelectedStar);
                }
                else
                {
                    star.SetSprite(DisabledStar);
                }
            }
            m_CurrentStar = starIndex;
            if(!VoteButton.interactable)
            {
                VoteButton.interactable = true;
            }
            SoundModel.Instance.Play(SoundEnum.DiamondSpawn);
        }

        //Called after instantiation
        public void InitPanel()
        {
            UpdateLanguage();
        }
        //GUI: "VOTE LATER" BUTTON PIIIIRULET
        public void VoteLater()
        {
            SoundModel.Instance.Play(SoundEnum.Button);

            Destroy();
        }
        //GUI>"NO THANKS": BUTTON WING
        public void NoVote()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            Destroy();
        }
        //Redirect to app store to point is higher than three or to support panel with mail type if point is lower or equal than three
        public void Vote()
        {
            // Scores 1 to 3 open the support panel and leave this panel open; scores 4 and 5 open
            // the store page and close this panel.
            if(m_CurrentStar <= 3)
            {
                Singleton<ModalPanelModel>.Instance.CreateSupportModalPanel(this);
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tapsuperheroes");
                Singleton<GameModel>.Instance.SetPlayerVoted();
                Destroy();
            }
            SoundModel.Instance.Play(SoundEnum.Button);
        }

        public void AddVoteDescription(string description)
        {
            m_VoteDescription = description;
        }

        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(TitleText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(NoVoteText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(VoteLaterText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(VoteText);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(DescriptionText);
        }

        public void SendMail(string description)
        {
            string fromAccount = "feedback@games.example";
            string toAccount = "feedback@games.example";
            string password = GameVarsModel.MailPassword;
            string account = PlayfabManager.Instance.PlayfabId;
            string message = string.Empty;
            // The body holds the PlayFab ID, the star score and the description passed in as the
            // argument.
            message = "[PLAYFABID]:   " + account + " \n\n" +
                      "[PUNTUACIÓN]:   " + m_CurrentStar + " \n\n" +
                      "[DESCRIPCIÓN]:   " + description;

            var mailMessage = new MailMessage(fromAccount, toAccount, "[Valoración Tap Heroes baja]", message);

            // Connects with SSL on the configured port, using explicit credentials instead of the
            // default ones.
            var client = new SmtpClient(MailHost);
            client.EnableSsl = true;
            client.Port = MailPort;
            client.UseDefaultCredentials = false;
            client.Credentials = new NetworkCredential(fromAccount, password);

            try 
            {
                // SmtpClient.Send blocks the calling thread until the server answers or the send
                // fails; a failure is only logged.
                client.Send(mailMessage);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Exception caught in CreateMessageWithAttachment(): " + e.ToString());
            }
            finally
            {
                // The message is disposed whether or not sending succeeded, and the panel closes
                // in both cases.
                mailMessage.Dispose();
            }

            Destroy();
        }
    }
}
