/*
 * Runs the player menu's top tab bar on top of the DockablePanel base, which animates the switch
 * between content panels. There are three tabs (player, skills, achievements), and each remembers
 * its own sub-option index. Button clicks enter through OptionPressed and SubOptionPressed. These
 * ignore a repeat of the current choice and any click made while m_PanelSwitching is set. Accepted
 * clicks go to SetSelectedOption and SetSelectedSubOption, which light the matching
 * ActivableButtons, set the base visibility flags and call SwitchPanelWithAnimation. Start must
 * run before any selection call, because it creates m_selectedSubOptions and m_subButtons, and the
 * skills and achievements tabs stay blocked until the checks run after a game load unlock them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;


namespace Telvano.TapHero
{
    public class PlayerMainPanel : DockablePanel
    {

        #region PUBLIC_FIELDS

        [Header("MAIN BUTTONS")]
        public GameObject PlayerMainButton;
        public GameObject SkillsMainButton;
        public GameObject AchievementsMainButton;

        [Header("NEW ICONS")]
        public GameObject PlayerMainNewIcon;
        public GameObject[] NewIcons;
        #endregion

        #region PRIVATE_FIELDS

        private bool m_PlayerNewIcon;
        private bool m_SkillsNewIcon;
        private bool m_AchievementsNewIcon;
        private int newIconsEquip = 0;

        /// <summary>
        /// Tab currently shown. Its int value indexes m_selectedSubOptions and is the key into
        /// m_subButtons.
        /// </summary>
        private MainOptions m_selectedMainOption;
        /// <summary>
        /// Last sub-option chosen for each tab, indexed by (int)MainOptions. Start creates it with
        /// three zeros, so every tab first opens on sub-option 0.
        /// </summary>
        private int[] m_selectedSubOptions;

        /// <summary>
        /// Sub-option buttons for each tab. All three arrays are empty here, so selecting a
        /// sub-option lights no buttons and only switches panels.
        /// </summary>
        private Dictionary<MainOptions, GameObject[]> m_subButtons;

        #endregion

        #region SINGLETON

        private static PlayerMainPanel s_instance;

        /// <summary>
        /// Lazily finds the scene GameObject named exactly "PlayerMainPanel". Returns null when no
        /// such object exists or it lacks this component. Start overwrites the cached value with
        /// the running instance.
        /// </summary>
        public static PlayerMainPanel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("PlayerMainPanel");
                    if (go != null)
                        s_instance = go.GetComponent<PlayerMainPanel>();
                }
                return s_instance;
            }
        }

        #endregion

        /// <summary>
        /// Each value doubles as an index into the three-slot m_selectedSubOptions, so a new option
        /// would also need that array enlarged.
        /// </summary>
        public enum MainOptions
        {
            Player = 0,
            Skills = 1,
            Achievements = 2,
        }

        // Use this for initialization
        private void Awake()
        {
            //disable new icon states.
            m_PlayerNewIcon = false;
            m_SkillsNewIcon = false;
            m_AchievementsNewIcon = false;
            ResetNewIconNotifications();
        }

        /// <summary>
        /// Order matters here. The sub-option array and the button dictionary must exist before
        /// SetSelectedOption indexes them, and the first selection is muted. The FTUE lock is
        /// applied after that selection, so the player tab ends up active while the other two are
        /// blocked.
        /// </summary>
        void Start()
        {
            s_instance = this;

            m_selectedSubOptions = new int[3];

            InitializeDocking();
            InitializeSubButtonsDictionary();
            SetSelectedOption(MainOptions.Player, true, true, false);

            InitializeForFTUE();

            //PlayerMainPanel - Events
            GameController.GameLoadedDelegate += GameLoadedHandler;
        }

        /// <summary>
        /// Unsubscribes from the static GameLoadedDelegate so the destroyed panel is no longer
        /// called back.
        /// </summary>
        void OnDestroy()
        {

            //PlayerMainPanel - UnEvents
            GameController.GameLoadedDelegate -= GameLoadedHandler;

        }

        /// <summary>
        /// Overrides the base hook with no action; the tab unlocks are handled by the handlers run
        /// after a game load.
        /// </summary>
        protected override void CheckFTUE()
        {
        }

        private void InitializeSubButtonsDictionary()
        {
            m_subButtons = new Dictionary<MainOptions, GameObject[]>();

            m_subButtons.Add(MainOptions.Player, new GameObject[0]);
            m_subButtons.Add(MainOptions.Skills, new GameObject[0]);
            m_subButtons.Add(MainOptions.Achievements, new GameObject[0]);
        }

        private void InitializeForFTUE()
        {
            // Blocking does two things: it sets the ActivableButtons look and it disables the
            // Button so clicks never reach OptionPressed. Unlocking must reverse both.
            PlayerMainButton.SetActive(true);
            SkillsMainButton.GetComponent<ActivableButtons>().SetBlocked(true);
            SkillsMainButton.GetComponent<Button>().interactable = false;
            AchievementsMainButton.GetComponent<ActivableButtons>().SetBlocked(true);
            AchievementsMainButton.GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Records the tab and activates only its main button. The sub-panel is marked visible only
        /// for the player tab. With setSuboption, it reopens the tab's remembered sub-option as a
        /// main-menu change and passes mute along, so an unmuted call lets SetSelectedSubOption
        /// play PanelIn before this method plays it too. Finally it asks UIAlertPlayerPanel to
        /// check the chosen tab's alert.
        /// </summary>
        private void SetSelectedOption(MainOptions option, bool setSuboption = true, bool mute = false, bool defaultPosition = false)
        {
            m_selectedMainOption = option;

            PlayerMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Player);
            SkillsMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Skills);
            AchievementsMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Achievements);
            
            m_subPanelVisible = (option == MainOptions.Player);

            if (setSuboption)
            {
                // Example: returning to Skills when it last showed sub-option 0 calls
                // SetSelectedSubOption(0, true, ...). Both prevID and optionID are 0, and
                // changedMainMenu is true.
                SetSelectedSubOption(m_selectedSubOptions[(int)option], true, mute, defaultPosition);
            }

            if (option == MainOptions.Player)
            {
                Singleton<UIAlertPlayerPanel>.Instance.CheckPlayerTab();
            }
            else if (option == MainOptions.Skills)
            {
                Singleton<UIAlertPlayerPanel>.Instance.CheckSkillsTab();
            }
            else if (option == MainOptions.Achievements)
            {
                Singleton<UIAlertPlayerPanel>.Instance.CheckAchievementsTab();
            }

            if (!mute)
                SoundModel.Instance.Play(SoundEnum.PanelIn);
        }

        /// <summary>
        /// Reads the previous index before overwriting it, so SwitchPanelWithAnimation receives
        /// both the old and the new ID. Any sub-sub-panel is marked hidden before the switch.
        /// </summary>
        private void SetSelectedSubOption(int optionID, bool changedMainMenu, bool mute = false, bool defaultPosition = false)
        {
            int prevID = m_selectedSubOptions[(int)m_selectedMainOption];
            m_selectedSubOptions[(int)m_selectedMainOption] = optionID;

            //activar y desactivar botones
            GameObject[] subButtons = m_subButtons[m_selectedMainOption];
            for (int i = 0; i < subButtons.Length; i++)
            {
                subButtons[i].GetComponent<ActivableButtons>().Activate(i == optionID);
            }

            m_subSubPanelVisible = false;

            SwitchPanelWithAnimation(changedMainMenu, prevID, optionID, defaultPosition);

            if (!mute)
                SoundModel.Instance.Play(SoundEnum.PanelIn);
        }

        /// <summary>
        /// Two routes lead to player sub-option 0. From another tab, it resets the remembered
        /// player sub-option and reselects the player tab, muted and at the default position.
        /// Already on the player tab, it calls SubOptionPressed with (int)MainOptions.Player, which
        /// is 0. That either switches to sub-option 0 or, if 0 is already selected, only resets the
        /// content position.
        /// </summary>
        protected override void SetDefaultOption()
        {
            if(m_selectedMainOption != MainOptions.Player)
            {
                m_selectedSubOptions[(int)MainOptions.Player] = 0; //primera opcion del submenu de player
                SetSelectedOption(MainOptions.Player, true, true, true);
            }
            else
            {
                //llamada al metodo usando la id de subopcion por defecto
                SubOptionPressed((int)MainOptions.Player, true, true);
            }
        }

        /// <summary>
        /// Maps the current tab and sub-option to a content panel held by MenuInstances. Each tab
        /// has one panel, at sub-option 0, and any other ID returns null.
        /// </summary>
        protected override RectTransform GetSubpanelRectTransform(int suboptionID)
        {
            if (m_selectedMainOption == MainOptions.Player)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.PlayerPanel.GetComponent<RectTransform>();
                }
            }
            else if (m_selectedMainOption == MainOptions.Skills)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.SkillsPanel.GetComponent<RectTransform>();
                }
            }
            else if (m_selectedMainOption == MainOptions.Achievements)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.AchievementsPanel.GetComponent<RectTransform>();
                }
            }
            return null;
        }

        /// <summary>
        /// llamada desde los botones del menu principal de playerPanel
        /// </summary>
        /// <param name="i"></param>
        public void OptionPressed(int i)
        {
            // i must be 0 to 2. Any other value casts to an undefined MainOptions and makes
            // m_selectedSubOptions[(int)option] throw inside SetSelectedOption.
            if (i != (int)m_selectedMainOption && !m_PanelSwitching)
            {
                SetSelectedOption((MainOptions)i);
            }
        }

        /// <summary>
        /// llamada desde los botones de los submenus
        /// </summary>
        /// <param name="i"></param>
        public void SubOptionPressed(int i)
        {
            if (i != m_selectedSubOptions[(int)m_selectedMainOption] && !m_PanelSwitching)
            {
                SetSelectedSubOption(i, false);
            }
        }

        /// <summary>
        ///Funcion para llamar SubOption desde FTUE Level, se pasan ademas de la IDBoton, si tiene que reproducir sound y si manda a defaultCOntentPosition
        /// </summary>
        /// <param name="i"></param>
        /// <param name="mute"></param>
        /// <param name="defaultPosition"></param>
        public void SubOptionPressed(int i, bool mute, bool defaultPosition)
        {
            // Unlike the one-argument overload, a repeat of the current sub-option still resets
            // the content position when defaultPosition is true. A press made during a switch also
            // reaches that reset.
            if (i != m_selectedSubOptions[(int)m_selectedMainOption] && !m_PanelSwitching)
            {
                SetSelectedSubOption(i, false, mute, defaultPosition);
            }
            else if (defaultPosition)
            {
                DefaultContentPosition(i);
            }
        }

        /// <summary>
        /// Runs on every GameLoadedDelegate event, so loaded progress can unlock the tabs.
        /// </summary>
        private void GameLoadedHandler()
        {
            CheckFTUEWithFirstSkill();
            CheckFTUEWithAchievements();
        }

        /// <summary>
        /// Unlocks skills once the player has graduated at least once or has reached the Click
        /// skill's RequiredLevel. For example, RequiredLevel 10 with PlayerLevel 10 unlocks the
        /// tab. It never re-blocks the tab, and later calls only repeat the same settings.
        /// </summary>
        public void CheckFTUEWithFirstSkill()
        {
            //Desbloquear SkillsPanel en primera graduacion o al alcanzar el nivel de la primera habilidad
            if (AchievementsModel.GetGraduations() > 0 ||
                Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel >= Singleton<SkillModel>.Instance.AllSkillInfo[ActiveSkillID.Click].RequiredLevel)
            {
                SkillsMainButton.GetComponent<ActivableButtons>().SetBlocked(false);
                SkillsMainButton.GetComponent<Button>().interactable = true;
            }
        }

        public void CheckFTUEWithAchievements()
        {
            // Acts only while the tab is still blocked, so calls made after unlocking change
            // nothing.
            ActivableButtons ab = AchievementsMainButton.GetComponent<ActivableButtons>();

            // Desbloquear cuando se complete el primer logro
            if (ab.IsBlocked && AchievementsModel.AnyAchieveCompleted())
            {
                ab.SetBlocked(false);
                AchievementsMainButton.GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// When showing, starts a looping ping-pong scale from 1 to 1.24 over 0.4 s with elastic
        /// easing. It skips this if the icon is already tweening, so loops are not stacked. Hiding
        /// cancels the LeanTween tweens on the icon.
        /// </summary>
        private void NewIconAnimation(GameObject icon, bool show)
        {
            Debug.LogWarning("ELIMINAR LLAMADAS A ESTA FUNCION QUE ESTA DEPRECATED");

            if(show)
            {
                if(!LeanTween.isTweening(icon))
                {
                    icon.transform.localScale = Vector3.one;
                    LeanTween.scale(icon, Vector3.one * 1.24f, 0.4f).setLoopPingPong().setEaseOutElastic();
                }
            }
            else
            {
                LeanTween.cancel(icon);
            }
        }

        /// <summary>
        /// Only logs a warning; Awake calls it on every load of the panel.
        /// </summary>
        public void ResetNewIconNotifications()
        {
            Debug.LogWarning("ELIMINAR LLAMADAS A ESTA FUNCION QUE ESTA DEPRECATED");
        }

        /// <summary>
        /// Sets the entry at index to show, then returns whether any entry is true, stopping at the
        /// first true one. For example, {false, true, false} with index 0 set to false returns
        /// true. An index outside the array throws.
        /// </summary>
        private bool UpdateNewIconsSubBar(bool[] subBarIcons, bool show, int index)
        {
            Debug.LogWarning("ELIMINAR LLAMADAS A ESTA FUNCION QUE ESTA DEPRECATED");

            //esta funcion devuelve true si algun icono de la lista esta activo
            bool found = false;
            subBarIcons[index] = show;

            for (int n = 0; n < subBarIcons.Length && !found; n++)
            {
                if (subBarIcons[n])
                {
                    found = subBarIcons[n];
                }
            }
            return found;
        }

        /// <summary>
        /// Delegates to the base UpdateLanguage.
        /// </summary>
        public void UpdateBonusTitle()
        {
            UpdateLanguage();
        }
    }

}
