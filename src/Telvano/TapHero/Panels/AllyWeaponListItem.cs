using UnityEngine;
using UnityEngine.UI;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The row of one ally weapon in the AllyWeaponsPanel: its icon and name, and whether its ally has it yet.
    /// </summary>
    public class AllyWeaponListItem : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        public Image weaponIcon;
        public MeshText weaponName;
        public MeshText ownerName;
        public MeshText stateLabel;

        #endregion

        #region PUBLIC_PROPERTIES

        public AllyWeaponsInfo Weapon { get; private set; }

        #endregion

        #region PUBLIC_METHODS

        public void InitializeListItem(AllyWeaponsInfo weapon)
        {
            Weapon = weapon;
            weaponIcon.sprite = Singleton<IconsCache>.Instance.AlliesWeapons[(int)weapon.WeaponID];
            RefreshListItem();
        }

        public void RefreshListItem()
        {
            LocalizationModel lm = Singleton<LocalizationModel>.Instance;

            weaponName.Text = lm.LocalizedStringExists(Weapon.WeaponName) ? lm.GetLocalizedString(Weapon.WeaponName) : Weapon.WeaponName;
            ownerName.Text = Singleton<HeroesModel>.Instance.AllHeroInfo[Weapon.OwnerHero].GetlocalizedName();
            stateLabel.Text = lm.GetLocalizedString(Weapon.IsUnlocked ? "UNLOCKED" : "LOCKED");
            weaponIcon.color = Weapon.IsUnlocked ? Color.white : Color.gray;
        }

        #endregion
    }
}
