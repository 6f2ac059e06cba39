/*
 * Indexes the serialized Weapons array by owning hero and unlocks a hero's weapon on request. When
 * GameController signals that models are loaded, it marks as unlocked each weapon whose hero
 * already has at least one weapon upgrade in HeroesModel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class AllyWeaponsModel : Singleton<AllyWeaponsModel>
    {
        public AllyWeaponsInfo[] Weapons;
        public Dictionary<HeroID, AllyWeaponsInfo> AllWeapons = new Dictionary<HeroID, AllyWeaponsInfo>();

        void Awake()
        {
            // The singleton instance is assigned here in Awake, before other objects' Start
            // methods can ask for it.
            m_instance = this;
            GameController.ModelsLoadedDelegate += GameLoadedHandler;
            InitializeAllWeaponsInfo();
        }

        void OnDestroy()
        {
            GameController.ModelsLoadedDelegate -= GameLoadedHandler;
        }


        public void InitializeAllWeaponsInfo()
        {
            foreach (AllyWeaponsInfo weapon in Weapons)
            {
                // Indexer assignment means a later entry with the same OwnerHero replaces an
                // earlier one, so each hero maps to at most one weapon.
                AllWeapons[weapon.OwnerHero] = weapon;
            }
        }

        public void UnlockWeapon(HeroID heroID)
        {
            // Heroes without a weapon entry are ignored without error.
            if (AllWeapons.ContainsKey(heroID))
            {
                AllWeapons[heroID].UnlockWeapon();
            }
        }

        /// <summary>
        /// Called by the Game Controller
        /// </summary>
        private void LoadWeapons()
        {
            foreach (HeroID heroID in AllWeapons.Keys)
            {
                // A saved WeaponUpgradeAmount above zero counts as owning the weapon. LoadWeapon
                // is used instead of UnlockWeapon so the upgrade count is not raised a second
                // time.
                if (Singleton<HeroesModel>.Instance.AllHeroInfo.ContainsKey(heroID) && Singleton<HeroesModel>.Instance.AllHeroInfo[heroID].WeaponUpgradeAmount > 0)
                {
                    AllWeapons[heroID].LoadWeapon();
                }
            }
        }

        void GameLoadedHandler()
        {
            LoadWeapons();
        }
    }
}
