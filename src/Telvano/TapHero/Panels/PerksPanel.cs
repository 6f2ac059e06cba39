/*
 * Perks panel that builds one list row per perk plus a row for ending skill cooldowns, and passes
 * refresh and reset calls on to all rows. Initialize must run before RefreshButtonsAnimation or
 * ResetPanel, since it creates the item list they iterate, which is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class PerksPanel : Panel
    {
        #region Editor Properties

        /// <summary>
        /// Prefab for the perk list item.
        /// </summary>
        public GameObject PerkListItemPrefab;

        /// <summary>
        /// Prefab for the refreshskill list item.
        /// </summary>
        public GameObject RefreshSkillListItemPrefab;
        #endregion

        #region Private Properties
        /// <summary>
        /// List for PerksListItems and RefreshSkillListItems.
        /// </summary>
        List<PerkBaseListItem> AllItems;


        /// <summary>
        /// Perk icons indexed by power in PerkListItem.InitializePower: 0 StorkFund, 1 InstaKill, 2
        /// FingerOfGod, 3 GuardianShield.
        /// </summary>
        public Sprite[] Icons;

        public MeshText PerksPanelTitle;

        #endregion

        #region Unity Methods
        private void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            Debug.LogWarning("APARENTEMENTE NO SE ESTA INICIANDO BIEN EL NEWICON DE LOS PERKS");
        }

        private void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the PerkPanel.
        /// </summary>
        public void Initialize()
        {
            // The list is rebuilt on each call, so only rows from the latest Initialize get
            // refresh and reset calls.
            AllItems = new List<PerkBaseListItem>();
            
            // Initialize all perk list items.
            PowerUpID[] perks = { PowerUpID.StorkFund, PowerUpID.InstaKill, PowerUpID.FingerOfGod };

            // Rows are added in this fixed order, with the refresh skill row after them;
            // GuardianShield gets no row here.
            foreach (PowerUpID power in perks)
            {
                GameObject powerGO = Instantiate(PerkListItemPrefab);
                PerkListItem powerItem = powerGO.GetComponent<PerkListItem>();
                // Each row is passed this panel for its icon sprites and sets itself up
                // immediately.
                powerItem.InitializePower(power, this);
                AllItems.Add(powerItem);
                AddItem(powerGO);
            }
            
            
            // Initialize refresh skill list item.
            {
                GameObject refreshSkillGO = Instantiate(RefreshSkillListItemPrefab);
                // This row gets no initialize call; it sets itself up in its own Start.
                RefreshSkillListItem refreshSkillItem = refreshSkillGO.GetComponent<RefreshSkillListItem>();
                AllItems.Add(refreshSkillItem);
                AddItem(refreshSkillGO);
            }
            
            UpdateLanguage();
            base.Initialize();
        }
        #endregion

        #region Private Methods

        void UpdateLanguage()
        {
            
        }

        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
            // Each row, including the refresh skill row, redraws its buttons through
            // UpdateUIButtons.
            foreach(PerkBaseListItem perk in AllItems)
            {
                perk.UpdateUIButtons();           
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reset all active perks.
        /// </summary>
        public void ResetPanel()
        {
            foreach(PerkBaseListItem perk in AllItems)
            {
                perk.ResetPerk();
            }
        }

        #endregion
    }
}
