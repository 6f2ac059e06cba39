using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;


namespace Telvano.TapHero
{
    public class AlliesMainPanel : DockablePanel
    {

        #region PUBLIC_FIELDS

        [Header("MAIN BUTTONS")]
        public GameObject AlliesMainButton;
        public GameObject WeaponsMainButton;
        public GameObject HeadQuartersMainButton;
        public GameObject MathsMainButton;
        public GameObject DebugMainButton;

        #endregion

        #region PRIVATE_FIELDS

        private MainOptions m_selectedMainOption;
        private int[] m_selectedSubOptions;

        #endregion

        #region SINGLETON

        private static AlliesMainPanel s_instance;

        public static AlliesMainPanel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("AlliesMainPanel");
                    if (go != null)
                        s_instance = go.GetComponent<AlliesMainPanel>();
                }
                return s_instance;
            }
        }

        #endregion

        public enum MainOptions
        {
            Allies = 0,
            Weapons = 1,
            HeadQuarters = 2,
            Maths = 3,
            Debug = 4,
        }

        void Start()
        {
            s_instance = this;

            m_selectedSubOptions = new int[5];

            InitializeDocking();
            SetSelectedOption(MainOptions.Allies, true, true, false);
        }

        protected override void CheckFTUE()
        {
        }

        private void SetSelectedOption(MainOptions option, bool setSuboption = true, bool mute = false, bool defaultPosition = false)
        {
            m_selectedMainOption = option;

            AlliesMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Allies);
            WeaponsMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Weapons);
            HeadQuartersMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.HeadQuarters);
            MathsMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Maths);
            DebugMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Debug);

            m_subPanelVisible = false;

            if (setSuboption)
            {
                SetSelectedSubOption(m_selectedSubOptions[(int)option], true, true, defaultPosition);
            }

            if (!mute)
                SoundModel.Instance.Play(SoundEnum.PanelIn);
        }

        private void SetSelectedSubOption(int optionID, bool changedMainMenu, bool mute = false, bool defaultPosition = false)
        {
            int prevID = m_selectedSubOptions[(int)m_selectedMainOption];
            m_selectedSubOptions[(int)m_selectedMainOption] = optionID;

            m_subSubPanelVisible = false;

            SwitchPanelWithAnimation(changedMainMenu, prevID, optionID, defaultPosition);

            if (!mute)
                SoundModel.Instance.Play(SoundEnum.PanelIn);
        }

        protected override void SetDefaultOption()
        {
            if (m_selectedMainOption != MainOptions.Allies)
            {
                m_selectedSubOptions[(int)MainOptions.Allies] = 0;
                SetSelectedOption(MainOptions.Allies, true, true, true);
            }
            else
            {
                DefaultContentPosition(0);
            }
        }

        protected override RectTransform GetSubpanelRectTransform(int suboptionID)
        {
            MenuInstances menus = Singleton<MenuInstances>.Instance;
            switch (m_selectedMainOption)
            {
                case MainOptions.Allies:
                    return menus.AlliesPanel.GetComponent<RectTransform>();
                case MainOptions.Weapons:
                    return menus.WeaponsPanel.GetComponent<RectTransform>();
                case MainOptions.HeadQuarters:
                    return menus.HeadQuartersPanel.GetComponent<RectTransform>();
                case MainOptions.Maths:
                    return menus.MathsPanel.GetComponent<RectTransform>();
                case MainOptions.Debug:
                    return menus.DebugPanel.GetComponent<RectTransform>();
            }
            return null;
        }

        /// <summary>
        /// llamada desde los botones del menu principal de allies
        /// </summary>
        /// <param name="i"></param>
        public void OptionPressed(int i)
        {
            if (i != (int)m_selectedMainOption && !m_PanelSwitching)
            {
                SetSelectedOption((MainOptions)i);
            }
        }
    }

}
