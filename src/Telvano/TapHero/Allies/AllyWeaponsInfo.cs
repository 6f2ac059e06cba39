/*
 * Holds one ally weapon's name, ID, owning hero and unlock flag. Unlocking records a weapon
 * upgrade on the owner in HeroesModel, then marks the weapon unlocked and refreshes its entry in
 * AllyWeaponsPanel.
 */
using System;

namespace Telvano.TapHero
{
    [Serializable]
    public class AllyWeaponsInfo
    {
        public string WeaponName;
        public AllyWeaponID WeaponID;
        public HeroID OwnerHero;

        public bool IsUnlocked { get; private set; }

        public AllyWeaponsInfo(AllyWeaponID id, HeroID owner, string name, bool unlocked = false)
        {
            WeaponID = id;
            OwnerHero = owner;
            WeaponName = name;
            IsUnlocked = unlocked;
        }

        public void UnlockWeapon()
        {
            Singleton<HeroesModel>.Instance.AddHeroWeaponUpgrade(OwnerHero);
            LoadWeapon();
        }

        /// <summary>
        /// Sets the flag and refreshes the panel without touching HeroesModel, so restoring saved
        /// state does not add another upgrade.
        /// </summary>
        public void LoadWeapon()
        {
            IsUnlocked = true;
            AllyWeaponsPanel.Instance.UpdateItemInfo(WeaponID);
        }

        public void Reset()
        {
            IsUnlocked = false;
        }
    }
}
