using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    /// <summary>
    /// The hero's stats row of the PlayerPanel: level, damage, critical chance and critical multiplier.
    /// </summary>
    public class StatsItem : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        public MeshText LevelLabel;
        public MeshText LevelValue;
        public MeshText DamageLabel;
        public MeshText DamageValue;
        public MeshText CriticalChanceLabel;
        public MeshText CriticalChanceValue;
        public MeshText CriticalMultiplierLabel;
        public MeshText CriticalMultiplierValue;

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// Shows the current values of the stats.
        /// </summary>
        public void SetItems()
        {
            PlayerInfo info = Singleton<PlayerModel>.Instance.PlayerInfo;

            LevelValue.Text = info.PlayerLevel.ToString();
            DamageValue.Text = Utils.ShowDoubleInShortString(info.CurrentDamage * GameVarsModel.UIMultiplier);
            CriticalChanceValue.Text = Mathf.RoundToInt(Utils.DoubleToFloat(info.CriticalChance) * 100f).ToString() + "%";
            CriticalMultiplierValue.Text = ((int)info.CriticalDamageMultiplier).ToString();
        }

        public void UpdateLanguage()
        {
            LocalizationModel lm = Singleton<LocalizationModel>.Instance;

            LevelLabel.Text = lm.GetLocalizedString("STATS_PLAYER_LEVEL");
            DamageLabel.Text = lm.GetLocalizedString("DAMAGE_SHORT");
            CriticalChanceLabel.Text = lm.GetLocalizedString("STATS_CRITICAL_HIT_CHANCE");
            CriticalMultiplierLabel.Text = lm.GetLocalizedString("STATS_CRITICAL_HIT_DMG_MULTIPLIER");

            SetItems();
        }

        #endregion
    }
}
