/*
 * Runs the graduation row. Its button stays locked, with an unlock-level label, until PlayerLevel
 * reaches UnlockGraduationLevel. It then becomes usable and opens the graduation modal.
 * RefreshItem drives both the lock state and the new icon, which is shown through
 * UIAlertPlayerPanel. On the first rebirth the icon simply follows the unlock state. On later
 * rebirths it is shown once per unlock, and a coroutine checks every 0.5 s until the row is on
 * screen, then hides the icon and sets m_AlertShown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class RebirthListItem : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        public MeshText RebirthTitle;
        public MeshText RebirthDescription;
        public MeshText ButtonText;
        public Button Button;
        /// <summary>
        /// Overwritten in Start with the Animator found on Button.
        /// </summary>
        public Animator m_animator;
        public GameObject NewIcon;

        #endregion

        #region PRIVATE_FIELDS

        /// <summary>
        /// Whether the icon is currently shown through UIAlertPlayerPanel; DisableAlertCoroutine
        /// loops while this is true.
        /// </summary>
        private bool m_NewIconState;
        /// <summary>
        /// Set once the icon has been seen on a later rebirth. RefreshItem clears it only when the
        /// row goes back to locked, so the icon returns only after a new unlock.
        /// </summary>
        private bool m_AlertShown;
        /// <summary>
        /// Handle of the polling coroutine. ShowNewIcon starts a new one only while this is null,
        /// and OnDisable is where it is stopped and cleared.
        /// </summary>
        private Coroutine m_DisableAlertCoroutine;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            m_NewIconState = false;
            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerGraduation(NewIcon, false);
        }

        /// <summary>
        /// Starts locked regardless of level; the next RefreshItem call sets the real state.
        /// </summary>
        void Start()
        {
            //RebirthListItem - Events
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            UpdateLanguage();

            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerGraduation(NewIcon, false);
            m_animator = Button.GetComponent<Animator>();
            m_animator.SetTrigger("Disabled");
            Button.interactable = false;
        }

        void OnDestroy()
        {
            //RebirthListItem - UnEvents
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;

        }

        /// <summary>
        /// Stopping the poll here leaves m_NewIconState unchanged, so the icon remains shown.
        /// </summary>
        void OnDisable()
        {
            if (m_DisableAlertCoroutine != null)
            {
                StopCoroutine(m_DisableAlertCoroutine);
                m_DisableAlertCoroutine = null;
            }
        }

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Also reapplies the texts, so the button label matches the lock state.
        /// </summary>
        public void RefreshItem()
        {
            if (Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel >= GameVarsModel.UnlockGraduationLevel)
            {
                ShowNewIcon(true);
                m_animator.SetTrigger("Normal");
                Button.interactable = true;
            }
            else
            {
                ShowNewIcon(false);
                m_animator.SetTrigger("Disabled");
                Button.interactable = false;
                m_AlertShown = false;
            }
            UpdateLanguage();
        }

        private void UpdateLanguage()
        {
            LocalizationModel LocModel = Singleton<LocalizationModel>.Instance;
            RebirthTitle.Text = LocModel.GetLocalizedString(RebirthTitle.Localization);
            RebirthDescription.Text = LocModel.GetLocalizedString(RebirthDescription.Localization);

            // Example: with lvl 80 and PlayerLevel 50, the UNLOCK_AT_LEVEL string is formatted
            // with 80 as argument 0. At or above lvl, the button's own localized key is used
            // instead.
            int lvl = GameVarsModel.UnlockGraduationLevel;
            if (Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel < lvl)
            {
                ButtonText.Text = string.Format(LocModel.GetLocalizedString("UNLOCK_AT_LEVEL"), lvl);
            }
            else
            {
                ButtonText.Text = string.Format(LocModel.GetLocalizedString(ButtonText.Localization));
            }
        }

        public void RebirthPressed()
        {
            m_animator.SetTrigger("Pressed");
            Singleton<ModalPanelModel>.Instance.CreateGraduationModalPanel();
            
        }

        #endregion

        #region PRIVATE_METHODS



        /// <summary>
        /// Hiding, or any change on the first rebirth, calls the alert only when the state actually
        /// changes. On later rebirths, a show request is ignored once the icon has been seen or
        /// while a poll handle is held. If the row is inactive, the icon is shown without starting
        /// the poll.
        /// </summary>
        private void ShowNewIcon(bool show)
        {
            if (Singleton<GameModel>.Instance.FirstTimeRebirth || !show)
            {
                if (m_NewIconState != show)
                {
                    Singleton<UIAlertPlayerPanel>.Instance.SetPlayerGraduation(NewIcon, show);
                    m_NewIconState = show;
                }
            }
            else
            {
                if (!m_AlertShown)
                {
                    if (show)
                    {
                        if (m_DisableAlertCoroutine == null)
                        {
                            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerGraduation(NewIcon, show);
                            m_NewIconState = show;
                            if (gameObject.activeInHierarchy)
                            {
                                m_DisableAlertCoroutine = StartCoroutine(DisableAlertCoroutine());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends after TryToDisableAlertAfterViewed hides the icon, because that sets m_NewIconState
        /// to false.
        /// </summary>
        IEnumerator DisableAlertCoroutine()
        {
            while (m_NewIconState)
            {
                yield return new WaitForSeconds(0.5f);
                TryToDisableAlertAfterViewed();
            }
        }

        void TryToDisableAlertAfterViewed()
        {
            if (CheckIfWatchedByPlayer())
            {
                ShowNewIcon(false);
                m_AlertShown = true;
            }
        }

        /// <summary>
        /// Viewport y runs from 0 at the bottom to 1 at the top. So 0.5 counts as seen, while 0.01
        /// and 1.2 do not, and the 0.025 floor excludes a thin strip at the bottom. Only the
        /// vertical position is tested, using Camera.main.
        /// </summary>
        bool CheckIfWatchedByPlayer()
        {
            float screenYPosition = Camera.main.WorldToViewportPoint(this.transform.position).y;
            return (screenYPosition > 0.025f && screenYPosition < 1f);
        }
        #endregion
    }
}
