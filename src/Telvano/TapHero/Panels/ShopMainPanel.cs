/*
 * Runs the shop's three tabs (equipment, mega powers, gizmos) on the DockablePanel base.
 * OptionPressed and SubOptionPressed drop repeats and clicks made during a switch.
 * SetSelectedOption and SetSelectedSubOption then light buttons, toggle the sub bars and call
 * SwitchPanelWithAnimation. Only equipment has sub-options: four buttons whose order matches the
 * panels returned by GetSubpanelRectTransform and the indexes from GetEquipmentSubBarIndex. The
 * gizmos tab starts blocked and unlocks once the player owns fragments or the Fragments FTUE event
 * is already recorded, after which the event is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;


namespace Telvano.TapHero
{
    public class ShopMainPanel : DockablePanel
    {

        #region PUBLIC_FIELDS

        [Header("MAIN BUTTONS")]
        public GameObject EquipmentMainButton;
        public GameObject MegaPowersMainButton;
        public GameObject GizmosMainButton;

        [Header("SHOP SUB BUTTONS")]
        public GameObject EquipmentHeadSubButton;
        public GameObject EquipmentSuitSubButton;
        public GameObject EquipmentWeaponSubButton;
        public GameObject EquipmentTrailSubButton;

        [Header("SUB BARS")]
        public GameObject EquipmentSubBar;
        public GameObject GizmosSubBar;
        

        #endregion

        #region PRIVATE_FIELDS

        /// <summary>
        /// Its int value indexes m_selectedSubOptions and is the key into m_subButtons.
        /// </summary>
        private MainOptions m_selectedMainOption;
        /// <summary>
        /// Remembered sub-option for each tab; all are 0 after Start.
        /// </summary>
        private int[] m_selectedSubOptions;

        /// <summary>
        /// Only equipment has sub buttons. Their array order (head, suit, weapon, trail) defines
        /// sub-option IDs 0 to 3.
        /// </summary>
        private Dictionary<MainOptions, GameObject[]> m_subButtons;
        #endregion

        #region SINGLETON

        private static ShopMainPanel s_instance;
        /// <summary>
        /// Lazily finds the GameObject named "ShopMainPanel" and returns null if it is missing.
        /// Start replaces the cached value with the running instance.
        /// </summary>
        public static ShopMainPanel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("ShopMainPanel");
                    if (go != null)
                        s_instance = go.GetComponent<ShopMainPanel>();
                }
                return s_instance;
            }
        }
        #endregion

        /// <summary>
        /// Cast to int to index the three-slot m_selectedSubOptions.
        /// </summary>
        public enum MainOptions
        {
            Equipment = 0,
            MegaPowers = 1,
            Gizmos = 2,
        }

        #region PUBLIC_METHODS
        /// <summary>
        /// Reads the stored tab, which is updated at the start of SetSelectedOption.
        /// </summary>
        public bool IsOnEquipment ()
        {
            return m_selectedMainOption == MainOptions.Equipment;
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Setup order matters: the arrays are created before the first muted selection, and the
        /// FTUE lock is applied after it. The fragment listener is added only while the Fragments
        /// FTUE event is unrecorded; otherwise the game-load check unlocks the tab.
        /// </summary>
        void Start()
        {
            s_instance = this;

            m_selectedSubOptions = new int[3];

            InitializeDocking();
            InitializeSubButtonsDictionary();
            SetSelectedOption(MainOptions.Equipment, true, true, false);

            InitializeForFTUE();

            //ShopMainPanel - Events
            GameController.GameLoadedDelegate += GameLoadedHandler;
            if (!Singleton<MenuController>.Instance.CheckFTUEEvent(MenuController.FTUEEvent.Fragments))
            {
                GameController.FragmentUpdateDelegate += CheckFTUEWithFragments;
            }
        }

        /// <summary>
        /// Removing the fragment handler when it was never added, or was already removed, leaves
        /// the delegate unchanged.
        /// </summary>
        void OnDestroy()
        {
            //ShopMainPanel - UnEvents
            GameController.GameLoadedDelegate -= GameLoadedHandler;
            GameController.FragmentUpdateDelegate -= CheckFTUEWithFragments;
        }

        protected override void CheckFTUE()
        {
        }

        private void InitializeSubButtonsDictionary()
        {
            m_subButtons = new Dictionary<MainOptions, GameObject[]>();

            m_subButtons.Add(MainOptions.Equipment, new GameObject[] { EquipmentHeadSubButton, EquipmentSuitSubButton, EquipmentWeaponSubButton, EquipmentTrailSubButton });
            m_subButtons.Add(MainOptions.MegaPowers, new GameObject[0]);
            m_subButtons.Add(MainOptions.Gizmos, new GameObject[0]);           
        }

        /// <summary>
        /// Equipment and mega powers are always available. Gizmos is blocked both visually and by
        /// disabling its Button.
        /// </summary>
        private void InitializeForFTUE()
        {
            EquipmentMainButton.SetActive(true);
            MegaPowersMainButton.SetActive(true);
            GizmosMainButton.GetComponent<ActivableButtons>().SetBlocked(true);
            GizmosMainButton.GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Activates the chosen main button and shows the equipment or gizmos sub bar only for that
        /// tab; mega powers shows neither and marks no sub-panel visible. The sub-option is
        /// reselected muted, so at most one PanelIn sound plays. Choosing equipment recomputes
        /// equipment bonuses and text. Equipment and gizmos each tell UIAlertShopPanel that their
        /// tab is active.
        /// </summary>
        private void SetSelectedOption(MainOptions option, bool setSuboption = true, bool mute = false, bool defaultPosition = false)
        {
            m_selectedMainOption = option;

            EquipmentMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Equipment);
            MegaPowersMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.MegaPowers);
            GizmosMainButton.GetComponent<ActivableButtons>().Activate(option == MainOptions.Gizmos);

            EquipmentSubBar.SetActive(option == MainOptions.Equipment);
            GizmosSubBar.SetActive(option == MainOptions.Gizmos);

            m_subPanelVisible = (option == MainOptions.Equipment || option == MainOptions.Gizmos);

            if (setSuboption)
            {
                SetSelectedSubOption(m_selectedSubOptions[(int)option], true, true, defaultPosition);
            }

            if (option == MainOptions.Equipment)
            {
                Singleton<MenuInstances>.Instance.UpdateEquipmentBonuses();
                UpdateLanguage();

                Singleton<UIAlertShopPanel>.Instance.SetEquipmentTabActive();
            }
            else if (option == MainOptions.Gizmos)
            {
                Singleton<UIAlertShopPanel>.Instance.SetGizmosTabActive();
            }

            if (!mute)
                SoundModel.Instance.Play(SoundEnum.PanelIn);
        }

        /// <summary>
        /// Example: on equipment at sub-option 0, pressing 2 stores 2 and lights only the weapon
        /// button. It then passes prevID 0 and optionID 2 to the switch animation.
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
        /// Reselects the current tab without touching its sub-option, and plays the PanelIn sound
        /// because mute is false.
        /// </summary>
        protected override void SetDefaultOption()
        {
            SetSelectedOption(m_selectedMainOption, false, false);
        }

        /// <summary>
        /// Equipment IDs 0 to 3 map to the head, suit, weapon and trail panels. The other tabs have
        /// only ID 0, and any other value returns null.
        /// </summary>
        protected override RectTransform GetSubpanelRectTransform(int suboptionID)
        {
            if (m_selectedMainOption == MainOptions.Equipment)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.EquipmentPanelHead.GetComponent<RectTransform>();
                }
                else if (suboptionID == 1)
                {
                    return Singleton<MenuInstances>.Instance.EquipmentPanelSuit.GetComponent<RectTransform>();
                }
                else if (suboptionID == 2)
                {
                    return Singleton<MenuInstances>.Instance.EquipmentPanelWeapon.GetComponent<RectTransform>();
                }
                else if (suboptionID == 3)
                {
                    return Singleton<MenuInstances>.Instance.EquipmentPanelTrail.GetComponent<RectTransform>();
                }
            }
            else if (m_selectedMainOption == MainOptions.MegaPowers)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.PerksPanel.GetComponent<RectTransform>();
                }
            }
            else if (m_selectedMainOption == MainOptions.Gizmos)
            {
                if (suboptionID == 0)
                {
                    return Singleton<MenuInstances>.Instance.GizmosPanel.GetComponent<RectTransform>();
                }
            }
            return null;
        }

        /// <summary>
        /// llamada desde los botones del menu principal de equipment
        /// </summary>
        /// <param name="i"></param>
        public void OptionPressed(int i)
        {
            // i must be 0 to 2, or indexing m_selectedSubOptions inside SetSelectedOption throws.
            if (i != (int)m_selectedMainOption && !m_PanelSwitching)
            {
                SetSelectedOption((MainOptions)i);
            }
        }

        /// <summary>
        /// llamada desde los botones de los submenus de la tienda
        /// </summary>
        /// <param name="i"></param>
        public void SubOptionPressed(int i)
        {
            // On equipment, valid IDs are 0 to 3. On the other tabs, a non-zero ID lights no
            // button and gets a null panel from GetSubpanelRectTransform.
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
            // A repeat of the current sub-option, or a press during a switch, still resets the
            // content position when defaultPosition is true.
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
        /// Runs on each game load: checks the gizmos unlock, then refreshes equipment bonuses and
        /// text.
        /// </summary>
        private void GameLoadedHandler()
        {
            CheckFTUEWithFragments();
            Singleton<MenuInstances>.Instance.UpdateEquipmentBonuses();
            UpdateLanguage();
        }

        /// <summary>
        /// Unlocks when fragments are above 0 or the event is already recorded; for example, 0
        /// fragments and no event keeps the tab blocked. Unlocking unsubscribes from fragment
        /// updates and records the event, so later calls only repeat the same unlock.
        /// </summary>
        private void CheckFTUEWithFragments()
        {
            if (Singleton<PlayerModel>.Instance.Fragments > 0 ||
                Singleton<MenuController>.Instance.CheckFTUEEvent(MenuController.FTUEEvent.Fragments))
            {
                GizmosMainButton.GetComponent<ActivableButtons>().SetBlocked(false);
                GizmosMainButton.GetComponent<Button>().interactable = true;
                GameController.FragmentUpdateDelegate -= CheckFTUEWithFragments;
                Singleton<MenuController>.Instance.SetFTUEEvent(MenuController.FTUEEvent.Fragments);
            }
        }

        #endregion

        #region UI_ANIMATIONS
        /// <summary>
        /// Returns a group's equipment sub-button index, matching m_subButtons and
        /// GetSubpanelRectTransform. Any other group gives -1.
        /// </summary>
        public int GetEquipmentSubBarIndex(EquipmentGroupID groupID)
        {
            int index = -1;
            switch (groupID)
            {
                case EquipmentGroupID.Head:
                    index = 0;
                    break;

                case EquipmentGroupID.Suit:
                    index = 1;
                    break;

                case EquipmentGroupID.Weapon:
                    index = 2;
                    break;

                case EquipmentGroupID.Trail:
                    index = 3;
                    break;
            }

            return index;
        }
        public void UpdateBonusTitle()
        {
            UpdateLanguage();
        }
        #endregion


    }

}
