using System.Collections.Generic;
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The player's active skills list: one ActiveSkillListItem per skill, to unlock and level them.
    /// </summary>
    public class SkillsPanel : Panel
    {
        #region PUBLIC_FIELDS

        public GameObject ActiveSkillListItemPrefab;

        #endregion

        #region PRIVATE_FIELDS

        private Dictionary<int, ActiveSkillListItem> m_activeSkillListItems = new Dictionary<int, ActiveSkillListItem>();

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Start()
        {
            //SkillsPanel - Events
            GameController.GoldUpdateDelegate += RefreshButtonsAnimation;
            GameController.PlayerLevelUpgradedDelegate += RefreshAllItems;
            GameController.SkillStateChangedDelegate += SkillStateChangedHandler;
        }

        void OnDestroy()
        {
            //SkillsPanel - UnEvents
            GameController.GoldUpdateDelegate -= RefreshButtonsAnimation;
            GameController.PlayerLevelUpgradedDelegate -= RefreshAllItems;
            GameController.SkillStateChangedDelegate -= SkillStateChangedHandler;
        }

        void OnEnable()
        {
            Singleton<UIAlertPlayerPanel>.Instance.CheckSkillsTab();
        }

        #endregion

        #region PUBLIC_METHODS

        public override void Initialize()
        {
            ClearItems();
            m_activeSkillListItems = new Dictionary<int, ActiveSkillListItem>();

            for (int skillID = ActiveSkillID.Click; skillID < ActiveSkillID.AllSkills; skillID++)
            {
                GameObject listItemGO = Instantiate<GameObject>(ActiveSkillListItemPrefab);
                AddItem(listItemGO, true);
                ActiveSkillListItem item = listItemGO.GetComponent<ActiveSkillListItem>();
                item.InitializeListItem(skillID);
                m_activeSkillListItems[skillID] = item;
            }

            base.Initialize();
        }

        public override void RefreshButtonPriceFactored()
        {
            // The skills are bought one level at a time: the multiplier doesn't apply.
        }

        public override void RefreshButtonsAnimation()
        {
            foreach (ActiveSkillListItem item in m_activeSkillListItems.Values)
            {
                item.RefreshButtonAnimation();
            }
        }

        #endregion

        #region CALLBACK_HANDLERS

        private void RefreshAllItems()
        {
            foreach (ActiveSkillListItem item in m_activeSkillListItems.Values)
            {
                item.RefreshListItem();
            }
        }

        private void SkillStateChangedHandler(SkillInfo skillInfo)
        {
            if (m_activeSkillListItems.ContainsKey(skillInfo.SkillID))
            {
                m_activeSkillListItems[skillInfo.SkillID].RefreshListItem();
            }
        }

        #endregion
    }
}
