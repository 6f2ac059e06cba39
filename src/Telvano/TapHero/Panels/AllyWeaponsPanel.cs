using System.Collections.Generic;
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The allies' weapons list: one AllyWeaponListItem per weapon, showing which allies have theirs.
    /// </summary>
    public class AllyWeaponsPanel : Panel
    {
        #region PUBLIC_FIELDS

        public GameObject AllyWeaponListItemPrefab;

        #endregion

        #region PRIVATE_FIELDS

        private Dictionary<AllyWeaponID, AllyWeaponListItem> m_weaponListItems = new Dictionary<AllyWeaponID, AllyWeaponListItem>();

        #endregion

        #region SINGLETON

        public static AllyWeaponsPanel Instance
        {
            get { return Singleton<MenuInstances>.Instance.WeaponsPanel; }
        }

        #endregion

        #region PUBLIC_METHODS

        public override void Initialize()
        {
            ClearItems();
            m_weaponListItems = new Dictionary<AllyWeaponID, AllyWeaponListItem>();

            foreach (AllyWeaponsInfo weapon in Singleton<AllyWeaponsModel>.Instance.Weapons)
            {
                GameObject listItemGO = Instantiate<GameObject>(AllyWeaponListItemPrefab);
                AddItem(listItemGO, true);
                AllyWeaponListItem item = listItemGO.GetComponent<AllyWeaponListItem>();
                item.InitializeListItem(weapon);
                m_weaponListItems[weapon.WeaponID] = item;
            }

            base.Initialize();
        }

        /// <summary>
        /// Shows a weapon's new state (the list is built with the weapons' states once the game is loaded).
        /// </summary>
        public void UpdateItemInfo(AllyWeaponID weaponID)
        {
            if (m_weaponListItems.ContainsKey(weaponID))
            {
                m_weaponListItems[weaponID].RefreshListItem();
            }
        }

        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
        }

        #endregion
    }
}
