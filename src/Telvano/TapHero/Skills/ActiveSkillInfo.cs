/*
 * Holds one active skill's timers, level and magnitude, and the formulas for its duration,
 * cooldown and upgrade cost. ActivateSkill checks that the skill is unlocked, idle and off
 * cooldown, sets both timers and freezes the current magnitude. It then hands itself to
 * ActiveSkillController, which lowers the timers through DecreaseFromActiveTimer and
 * DecreaseFromCoolDownTimer. A skill can also become a reward copy that takes the best magnitude
 * among the player's hero skills of the same bonus type.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Telvano.TapHero
{
    public class ActiveSkillInfo : SkillInfo
    {
        public ActiveSkillInfo(int skillID, HeroID ownerID, string name, BonusType bonusType, float magnitude, int requiredLevel, double activeTime, double coolDownTime, float upgradeMagnitude, int spacing)
        : base(skillID, ownerID, name, 0, bonusType, magnitude, requiredLevel)
        {
            m_baseActiveTime = activeTime;
            m_baseCoolDownTime = coolDownTime;
            UpgradeMagnitude = upgradeMagnitude;
            Spacing = spacing;

            // Marks this as a non-global active skill with no timers running.
            IsGlobal = false;
            IsActive = true;

            ActiveTimer = 0;
            CoolDownTimer = 0;
        }

        public ObscuredDouble ActiveTimer { get; protected set; }
        public ObscuredDouble CoolDownTimer { get; protected set; }
        public ObscuredFloat UpgradeMagnitude { get; protected set; }
        public ObscuredInt Spacing { get; protected set; }

        private ObscuredDouble m_baseActiveTime;
        private ObscuredDouble m_baseCoolDownTime;

        public ObscuredFloat ActivatedMagnitude { get; protected set; }

        private bool m_isRewardSkill;
        protected ObscuredFloat m_rewardSkillMagnitude;
        public bool IsReward { get { return m_isRewardSkill; } }

        public bool IsSkillActivated()
        {
            return ActiveTimer > 0;
        }

        /// <summary>
        /// Returns true once the cooldown has reached zero, not only when it is negative.
        /// </summary>
        public bool NegativeCoolDown()
        {
            return CoolDownTimer <= 0;
        }

        public void ResetTimers()
        {
            ActiveTimer = 0;
            CoolDownTimer = 0;
        }

        public bool ActivateSkill()
        {
            // Refuses when the skill is locked, still active or cooling down, returning false
            // without touching the timers.
            if (!IsUnlocked || IsSkillActivated() || !NegativeCoolDown())
            {
                Debug.LogWarning("Skill " + SkillID + " (" + GetLocalizedName() + ") está bloqueada o en uso o con CD negativo? WTF");
                return false;
            }
            // Both timers are set here, but the controller starts the cooldown countdown only
            // after the active time ends.
            ActiveTimer = GetActiveTime();
            CoolDownTimer = GetCooldownTime();

            // The magnitude is frozen at activation so later upgrades do not change a running
            // effect.
            ActivatedMagnitude = GetMagnitude();

            ActiveSkillController.Instance.RunActiveSkillTimer(this);
            return true;
        }

        /// <summary>
        /// Restarts the countdown with whatever timers are already set, for example through
        /// SetActiveTimer and SetCooldown. An active timer of 0 goes straight to the cooldown.
        /// </summary>
        public bool ActivateSkillWithoutAffectingTimers()
        {
            ActivatedMagnitude = GetMagnitude();
            ActiveSkillController.Instance.RunActiveSkillTimer(this);
            return true;
        }

        public double GetCooldownTime()
        {
            //Factor in bonuses
            double bonus = 0;

            // Only these six types read a cooldown bonus; any other type keeps the base. With base
            // 600 and bonus -0.2, the result is 480.
            if (BonusType == BonusType.ConstantDamage)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillConstantDamageCD);
            }
            else if(BonusType == BonusType.CritChance)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillCriticalChanceBoostCD);
            }
            else if (BonusType == BonusType.HeroAttackSpeedActive)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillHeroesAttackSpeedIncreaseCD);
            }
            else if (BonusType == BonusType.GoldTap)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillTapGoldCD);
            }
            else if (BonusType == BonusType.TapDamageActive)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillTapDamageIncreaseCD);
            }
            else if (BonusType == BonusType.BurstDamage)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillBurstDamageCD);
            }

            return m_baseCoolDownTime * (1d + bonus);
        }

        public double GetCooldownLeft()
        {
            return CoolDownTimer;
        }

        public double GetActiveTime()
        {
            //Factor in bonuses
            double bonus = 0;

            if (BonusType == BonusType.ConstantDamage)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillConstantDamageDuration);
            }
            else if (BonusType == BonusType.CritChance)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillCriticalChanceBoostDuration);
            }
            else if (BonusType == BonusType.HeroAttackSpeedActive)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillHeroesAttackSpeedIncreaseDuration);
            }
            else if (BonusType == BonusType.GoldTap)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SKillTapGoldDuration);
            }
            else if (BonusType == BonusType.TapDamageActive)
            {
                bonus = PlayerModel.Instance.GetStatBonus(BonusType.SkillTapDamageIncreaseDuration);
            }
            // BurstDamage has no duration branch, so its active time is always the base. Base 30
            // with bonus 0.5 gives 45.
            return m_baseActiveTime * (1d + bonus);
        }

        public void DecreaseFromActiveTimer(double amount)
        {
            // Not clamped, so the timer may drop below 0; IsSkillActivated treats that as
            // inactive.
            ActiveTimer -= amount;
        }

        public void DecreaseFromCoolDownTimer(double amount)
        {
            var newAmount = CoolDownTimer - amount;
            // Clamped at 0, so 0.1 minus 0.25 leaves 0.
            CoolDownTimer = newAmount >= 0 ? newAmount : 0;
        }

        public void SetCooldown(double secondsLeft)
        {
            CoolDownTimer = secondsLeft; 
        }

        public void SetActiveTimer(double secondsLeft)
        {
            ActiveTimer = secondsLeft; 
        }

        public double GetNextUpgradeCost()
        {
            var costMultiplier = GameVarsModel.ActiveSkillCostMultiplier * (1 + PlayerModel.Instance.GetStatBonus(BonusType.AllUpgradeCost));
            // The exponent rises by Spacing per level. RequiredLevel 50, Spacing 25 and SkillLevel
            // 2 give HeroUpgradeBase^100, which is then multiplied by TapCostSlowDownLevel and by
            // the multiplier scaled by the AllUpgradeCost bonus.
            double pow = System.Math.Pow(GameVarsModel.HeroUpgradeBase, RequiredLevel + (SkillLevel * Spacing));

            return (GameVarsModel.TapCostSlowDownLevel * pow) * costMultiplier;
        }

        public void UpgradeSkill()
        {
            // The first upgrade also unlocks the skill, and analytics logs it as "unlock" when the
            // level becomes 1.
            if (!IsUnlocked)
            {
                IsUnlocked = true;
            }

            SkillLevel += 1;

            if (GameController.SkillStateChangedDelegate != null)
            {
                GameController.SkillStateChangedDelegate(this);
            }

            string action = SkillLevel == 1 ? "unlock" : "upgrade";

            SkillModel.Instance.FirebaseEventActiveSkill((int)SkillID, GetAnalyticsName(), SkillLevel, GetMagnitude(), action);
        }

        public override float GetMagnitude()
        {
            // Level 1 gives the base magnitude and each further level adds UpgradeMagnitude; level
            // 0 counts as 1. Base 2, step 0.5 and SkillLevel 4 give 3.5.
            int level = SkillLevel - 1;

            if (level < 0)
            {
                level = 0;
            }

            // A reward copy ignores level and returns the magnitude captured by
            // SetAsRewardSkillAndCopyMagnitude.
            if (m_isRewardSkill)
            {
                return m_rewardSkillMagnitude;
            }
            else
            {
                return (float)m_magnitude + UpgradeMagnitude * level;
            }
        }

        public void SetAsRewardSkillAndCopyMagnitude()
        {
            //The reward skills are dinamically created but have to grab the bonus of the current leveled skill
            m_isRewardSkill = true;
            // Starts from this skill's base and keeps the largest GetMagnitude among the player's
            // other hero skills with the same BonusType; the cast throws if an entry is not an
            // ActiveSkillInfo. This class never sets the reward flag back to false.
            var magnitude = (float)m_magnitude;

            foreach(int heroSkillID in Singleton<PlayerModel>.Instance.PlayerInfo.HeroSkills)
            {
                var skill = (ActiveSkillInfo)Singleton<SkillModel>.Instance.AllSkillInfo[heroSkillID];

                if(skill != null && skill != this && skill.BonusType == BonusType && skill.GetMagnitude() > magnitude)
                {
                    magnitude = skill.GetMagnitude();
                }
            }

            m_rewardSkillMagnitude = magnitude;
        }

        /// <summary>
        /// Six skills map to icons 0 to 5; TapDamage and any unlisted skill both return 0.
        /// </summary>
        public int GetIconID()
        {
            //on InGameSYSRewardsModal
            if (SkillID == ActiveSkillID.TapDamage)
            {
                return 0;
            }
            if (SkillID == ActiveSkillID.FaithBlessing)
            {
                return 1;
            }
            if (SkillID == ActiveSkillID.RageCrown)
            {
                return 2;
            }
            if (SkillID == ActiveSkillID.GoldenClick)
            {
                return 3;
            }
            if (SkillID == ActiveSkillID.TitansLegacy)
            {
                return 4;
            }
            if (SkillID == ActiveSkillID.DeadlyStrike)
            {
                return 5;
            }
            return 0;
        }
    }
}
