using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The allies list: one HeroListItem per ally, hiring and levelling them with gold (x1, x10, x100 or max).
    /// </summary>
    public class AlliesPanel : Panel
    {
        #region PUBLIC_FIELDS

        public GameObject HeroListItemPrefab;
        public MultiplicatorBarItem Multiplicator;

        #endregion

        #region PRIVATE_FIELDS

        private Dictionary<HeroID, HeroListItem> m_heroListItems = new Dictionary<HeroID, HeroListItem>();

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Start()
        {
            //AlliesPanel - Events
            GameController.GoldUpdateDelegate += HandlePlayerGoldUpdated;
            GameController.HeroStatsUpdatedDelegate += HeroStatsUpdatedHandler;
            GameController.AllHeroesDPSUpdatedDelegate += AllHeroesDPSUpdatedHandler;
        }

        void OnDestroy()
        {
            //AlliesPanel - UnEvents
            GameController.GoldUpdateDelegate -= HandlePlayerGoldUpdated;
            GameController.HeroStatsUpdatedDelegate -= HeroStatsUpdatedHandler;
            GameController.AllHeroesDPSUpdatedDelegate -= AllHeroesDPSUpdatedHandler;
        }

        void OnEnable()
        {
            Multiplicator.Show();
            Singleton<UIAlertAlliesPanel>.Instance.SetAlliesPanelActive();
        }

        void OnDisable()
        {
            Singleton<UIAlertAlliesPanel>.Instance.SetAlliesPanelDisabled();
        }

        #endregion

        #region PUBLIC_METHODS

        public override void Initialize()
        {
            LoadAllies();
            UpdateBonusValue();
            base.Initialize();
        }

        /// <summary>
        /// After a graduation the allies start again: the list is built anew.
        /// </summary>
        public void HandleGraduation()
        {
            LoadAllies();
            UpdateBonusValue();
        }

        /// <summary>
        /// Refreshes the list on the next frame, once the allies' changes are all done.
        /// </summary>
        public void HandlePlayerGoldUpdatedDelayed()
        {
            Invoke("RefreshAllItems", 0f);
        }

        public override void RefreshButtonPriceFactored()
        {
            double gold = Singleton<PlayerModel>.Instance.Gold;
            foreach (HeroListItem item in m_heroListItems.Values)
            {
                item.MultiplyFactor = Multiplicator.Factor;
                item.MultiplyIsMax = Multiplicator.IsMax;
                item.RefreshButtonPriceFactored();
                item.RefreshButtonStatus(gold);
            }
        }

        public override void RefreshButtonsAnimation()
        {
            double gold = Singleton<PlayerModel>.Instance.Gold;
            foreach (HeroListItem item in m_heroListItems.Values)
            {
                item.RefreshButtonStatus(gold);
            }
        }

        #endregion

        #region PRIVATE_METHODS

        private void LoadAllies()
        {
            ClearItems();
            m_heroListItems = new Dictionary<HeroID, HeroListItem>();

            foreach (HeroID heroID in Singleton<HeroesModel>.Instance.AllHeroInfo.Keys.OrderBy(id => (int)id))
            {
                if (heroID == HeroID.Player)
                    continue;

                GameObject listItemGO = Instantiate<GameObject>(HeroListItemPrefab);
                AddItem(listItemGO, true);
                HeroListItem item = listItemGO.GetComponent<HeroListItem>();
                item.InitializeHeroListItem(heroID);
                item.MultiplyFactor = Multiplicator.Factor;
                item.MultiplyIsMax = Multiplicator.IsMax;
                item.RefreshButtonPriceFactored();
                m_heroListItems[heroID] = item;
            }
        }

        private void RefreshAllItems()
        {
            foreach (KeyValuePair<HeroID, HeroListItem> pair in m_heroListItems)
            {
                pair.Value.RefreshHeroListItem(Singleton<HeroesModel>.Instance.AllHeroInfo[pair.Key]);
            }
            HandlePlayerGoldUpdated();
        }

        private void UpdateBonusValue()
        {
            BonusValue = Utils.ShowDoubleInShortString((double)Singleton<HeroesModel>.Instance.CurrentAllHeroDPS * GameVarsModel.UIMultiplier);
        }

        #endregion

        #region CALLBACK_HANDLERS

        private void HandlePlayerGoldUpdated()
        {
            double gold = Singleton<PlayerModel>.Instance.Gold;
            foreach (HeroListItem item in m_heroListItems.Values)
            {
                // With max the levels bought depend on the gold.
                if (item.MultiplyIsMax)
                {
                    item.RefreshButtonPriceFactored();
                }
                item.RefreshButtonStatus(gold);
            }
        }

        private void HeroStatsUpdatedHandler(HeroInfo heroInfo)
        {
            if (m_heroListItems.ContainsKey(heroInfo.HeroID))
            {
                m_heroListItems[heroInfo.HeroID].RefreshHeroListItem(heroInfo);
            }
        }

        private void AllHeroesDPSUpdatedHandler()
        {
            UpdateBonusValue();
            if (AlliesMainPanel.Instance != null)
            {
                AlliesMainPanel.Instance.UpdateLanguage();
            }
        }

        #endregion
    }
}
