/*
 * Describes one upgradable gizmo: fixed tuning values set in the constructor plus derived bonus
 * and cost figures. Level is read live from GizmoModel on every access, so each derived property
 * reflects the current level without caching. The damage figures also apply the player's
 * GizmoDamageBoost stat.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Telvano.TapHero
{
    //Las cosas que el jugador puede mejorar
    public class GizmoInfo
    {
        public GizmoInfo(GizmoID gizmoID, int maxLevel, BonusType bonusType, float bonusPerLevel, float damageBonusBase, float costCoef, float costExpo)
        {
            GizmoID = gizmoID;
            MaxLevel = maxLevel;
            BonusType = bonusType;
            BonusPerLevel = bonusPerLevel;
            DamageBonusBase = damageBonusBase;
            CostCoef = costCoef;
            CostExpo = costExpo;
        }

        public GizmoID GizmoID { get; private set; }

        public int Level { get { return Singleton<GizmoModel>.Instance.GetGizmoLevel(GizmoID); } }

        public ObscuredInt MaxLevel { get; private set; }
        public bool AtMaxLevel
        {
            // A MaxLevel of 0 means there is no cap.
            get { return MaxLevel != 0 && Level >= MaxLevel; }
        }

        public BonusType BonusType { get; private set; }
        public ObscuredFloat BonusPerLevel { get; private set; }

        public float TotalBonus
        {
            get { return BonusPerLevel * Level; }
        }

        public ObscuredFloat DamageBonusBase { get; private set; }

        public float NextDamageBonus
        {
            get
            {
                // This is the bonus one more level would add. For example, base 100 at level 3
                // with boost 0.1 gives 100*2.5*1.1 = 275, minus the current 220, for 55.
                var percentBonus = 1 + 0.5d * Level;
                percentBonus *= 1 + System.Convert.ToSingle(PlayerModel.Instance.GetStatBonus(BonusType.GizmoDamageBoost));
                return ((float)DamageBonusBase * (float)percentBonus) - TotalDamageBonus;
            }
        }

        public float TotalDamageBonus
        {
            get
            {
                var percentBonus = 1 + System.Convert.ToSingle(PlayerModel.Instance.GetStatBonus(BonusType.GizmoDamageBoost));
                return TotalDamageBonusWithoutBoost * percentBonus;
            }
        }
        public float TotalDamageBonusWithoutBoost
        {
            get
            {
                // Level 1 yields the base and each further level adds half of it: base 100 at
                // level 3 gives 200, and level 0 gives 0.
                if (Level > 0)
                {
                    var percentBonus = 1 + 0.5d * (Level - 1);
                    return (float)DamageBonusBase * (float)percentBonus;
                }
                return 0;
            }
        }

        public ObscuredFloat CostCoef { get; private set; }
        public ObscuredFloat CostExpo { get; private set; }

        public double LevelUpCost
        {
            // Price of the next level. Coefficient 10 and exponent 2 at level 3 give round(10 *
            // 4^2) = 160, and GetLevelCost(Level + 1) returns the same value.
            get { return System.Math.Round(CostCoef * System.Math.Pow(Level + 1, CostExpo)); }
        }

        public double RefundAmount
        {
            get { return Singleton<GizmoModel>.Instance.CurrentGizmoCost + Singleton<GizmoModel>.Instance.GetGizmoFragmentsSpent(GizmoID); }
        }

        public int RefundCost
        {
            get
            {
                // powerBase^(log_logBase x) equals x^(log_logBase powerBase), so this is a power
                // curve of the scaled refund plus the minimum, rounded to an int.
                var scaledRefund = RefundAmount * GameVarsModel.GizmoRefundCostBaseScale;
                return System.Convert.ToInt32(System.Math.Pow(GameVarsModel.GizmoRefundPowerBase, System.Math.Log(scaledRefund, GameVarsModel.GizmoRefundLogBase)) + GameVarsModel.MinimumRefundCost);
            }
        }

        public double GetLevelCost(int level)
        {
            return System.Math.Round(CostCoef * System.Math.Pow(level, CostExpo));
        }

        public string GetGizmoLocalizedName()
        {
            // Looks up a localization key built from the enum name of GizmoID.
            return Singleton<LocalizationModel>.Instance.GetLocalizedString("GIZMO_NAME_" + GizmoID);
        }

        public string GetGizmoAnalyticsName()
        {
            return Singleton<LocalizationModel>.Instance.GetLocalizedStringForAnalytics("GIZMO_NAME_" + GizmoID);
        }
    }
}
