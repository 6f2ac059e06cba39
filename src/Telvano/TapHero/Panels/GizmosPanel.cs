using UnityEngine;
using UnityEngine.UI;
using Telvano;

namespace Telvano.TapHero
{
    public class GizmosPanel : Panel
    {
        #region Editor Properties
        /// <summary>
		/// Amulet List Item prefab.
		/// </summary>
        public GameObject AmuletListItemPrefab;

        /// <summary>
		/// Amulet Buy Button prefab.
		/// </summary>
        public GameObject AmuletBuyButtonPrefab;

        /// <summary>
        /// Replaced by a new instance every time LoadScrollList runs.
        /// </summary>
        BuyAmuletItem m_BuyAmuletItem;
        
        /// <summary>
		/// The instruction text, shown while no stage past the first fragment stage is unlocked and no amulet or fragment is owned.
		/// </summary>
		public MeshText instructionText;

        /// <summary>
		/// The base damage label strings
		/// </summary>
        public MeshText TotalDamageLabel;

        /// <summary>
		/// The all amulets damage string label.
		/// </summary>
        public MeshText AllAmuletsDamage;

        /// <summary>
		/// The amulet panel title string label.
		/// </summary>
        public MeshText AmuletsPanelTitle;

        /// <summary>
		/// The amulet bonus damage.
		/// </summary>
        public MeshText AllDamageBonus;

        /// <summary>
        /// The scroll rect.
        /// </summary>
        public ScrollRect ScrollRect;
        #endregion

        #region Public Attributes
        public static Vector3 s_FragmentsDisplayPosition;
        #endregion

        #region Private Attributes

		/// <summary>
		/// Once set to false, this is only set back to true in Start.
		/// </summary>
		bool showInstruction;
        #endregion

        public override void RefreshButtonPriceFactored()
        {

        }

        public override void RefreshButtonsAnimation()
        {
        }


        #region Unity Methods
        /// <summary>
        /// Use this for initialization.
        /// </summary>
        private void Start()
        {
			showInstruction = true;
            GameController.StageChangedDelegate += StageChangedHandler;
            GameController.PlayerStatsUpdatedDelegate += StatsUpdated;
            GameController.FragmentUpdateDelegate += CheckToShowInstructionText;
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            Debug.LogWarning("APARENTEMENTE NO SE ESTA INICIANDO BIEN EL NEWICON DE UN GIZMO");

            // The alert tab starts off; NewIconChanged later sets it from the buy button's state.
            UIAlertShopPanel.Instance.SetGizmosTab(false);
            
        }

        private void OnDestroy()
        {
            GameController.StageChangedDelegate -= StageChangedHandler;
            GameController.PlayerStatsUpdatedDelegate -= StatsUpdated;
            GameController.FragmentUpdateDelegate -= CheckToShowInstructionText;
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }
        #endregion

        #region Handlers
        void StageChangedHandler(StageInfo stageInfo)
        {
            CheckToShowInstructionText();
        }

        /// <summary>
		/// Checks to show the Instruction text, while no stage past the first fragment stage is unlocked and no amulet or fragment is owned.
		/// </summary>
        void CheckToShowInstructionText()
         {
			// The instruction stays only while every condition holds: no stage unlocked past
			// FirstStageToShowFragment, no gizmo owned and zero fragments.
			if(StageModel.Instance.UnlockedStage <= GameVarsModel.FirstStageToShowFragment && GizmoModel.Instance.OwnedGizmoCount == 0 && PlayerModel.Instance.Fragments == 0)
            {
				instructionText.gameObject.SetActive(true);
                UpdateLanguage();
            }
			else 
			{
				// From here on the instruction text is not reformatted and stops listening for
				// fragment updates.
				showInstruction = false;
				instructionText.gameObject.SetActive(false);
                GameController.StageProgressUpdateDelegate -= CheckToShowInstructionText;
                GameController.FragmentUpdateDelegate -= CheckToShowInstructionText;
			}
        }

        /// <summary>
        /// Updates the display info.
        /// </summary>
        void UpdateDisplayInfo()
        {
            UpdateLanguage();
        }

		/// <summary>
		/// Updates the language of the amulet panel.
		/// </summary>
		void UpdateLanguage()
        {
            StatsUpdated();

            if (showInstruction)
            {
                // The stage number is passed as a string into the localized format.
                instructionText.Text = string.Format(LocalizationModel.Instance.GetLocalizedString("GIZMO_INSTRUCTION"), GameVarsModel.FirstStageToShowFragment+"");
            }
        }

        void StatsUpdated()
        {
            // The bonus is a fraction truncated by the int cast; e.g. 0.257 shows "25%".
            string bonusText = (int)(GizmoModel.Instance.GizmoDamageBonus * 100) + "%";

            AllDamageBonus.Text = LocalizationModel.Instance.GetLocalizedString("GIZMO_EFFECT_AllDamageBonus") + " " +  bonusText;

        }
        #endregion

        #region Load methods
        public void Initialize()
        {
            

            LoadScrollList();

            // Runs after the list is built, and the base setup runs last.
            CheckToShowInstructionText();

            base.Initialize();
        }


        /// <summary>
		/// Loads the scroll list with the amulets owned.
		/// </summary>
		/// <param name="retainScrollPosition">Retains the scroll position if set to <c>true</c>.</param>
        public void LoadScrollList(bool retainScrollPosition = false)
        {
            // Read before clearing, because rebuilding the content moves the scroll position; it
            // is restored below.
            float currentPosition = ScrollRect.verticalNormalizedPosition;

            ClearItems();
            
            // The buy item is added first, so it sits above every owned gizmo.
            m_BuyAmuletItem = Instantiate(AmuletBuyButtonPrefab).GetComponent<BuyAmuletItem>();
            AddItem(m_BuyAmuletItem.gameObject);

            foreach (GizmoID gizmoID in GizmoModel.Instance.OwnedGizmos)
            {
                GameObject amulet = Instantiate(AmuletListItemPrefab);
                AddItem(amulet);
                amulet.GetComponent<GizmoListItem>().Initialize(gizmoID);
            }

            ScrollRect.verticalNormalizedPosition = currentPosition;

            // The buy item is hidden only once every gizmo is owned.
            if (GizmoModel.Instance.OwnedGizmoCount < GizmoModel.Instance.GizmoCount)
            {
                m_BuyAmuletItem.gameObject.SetActive(true);
            }
            else
            {
                m_BuyAmuletItem.gameObject.SetActive(false);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Removes the amulet list item from the scroll view.
        /// </summary>
        /// <param name="gizmoID">The gizmo ID.</param>
        public void RemoveItemByAmuletID(GizmoID gizmoID)
        {
            // If several items match, the last one wins; go stays null when none matches.
            GizmoListItem[] items = m_Content.GetComponentsInChildren<GizmoListItem>();
            GameObject go = null;
            foreach (GizmoListItem listItem in items)
            {
                if (listItem.GizmoID == gizmoID)
                {
                    go = listItem.gameObject;
                }
            }
            RemoveItem(go);
            // After a removal fewer gizmos are owned, so buying is possible again.
            m_BuyAmuletItem.gameObject.SetActive(true);
        }

        public void NewIconChanged()
        {
            // Needs LoadScrollList to have created the buy item first.
            UIAlertShopPanel.Instance.SetGizmosTab(m_BuyAmuletItem.BuyButton.enabled);
        }

        #endregion
    }

}
