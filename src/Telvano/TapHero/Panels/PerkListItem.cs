/*
 * List row for one power-up perk: it shows the perk's title, description and price or owned count,
 * spends the perk when pressed, and while the linked active skill is running or cooling down
 * disables the button and counts the remaining time down on it. InitializePower must run first,
 * since it loads the power-up and skill info that the handlers and UI methods read, and subscribes
 * to the events its power needs. After that, UpdateUI decides the button state and, when the skill
 * is busy, starts DisplayButtonTimer, which polls the timers and calls back into UpdateUI when
 * they reach zero.
 */
using System.Collections;
using UnityEngine;

namespace Telvano.TapHero
{
    public class PerkListItem : PerkBaseListItem
    {
        #region Private Attributes

        private PowerUpID m_power;
        private PowerUpInfo m_powerUpInfo;
        private ActiveSkillInfo m_activeSkill;
        /// <summary>
        /// Sum of the skill's active and cooldown timers in seconds, refreshed on each countdown
        /// tick.
        /// </summary>
        private float m_activeAndCoolDownTime;
        /// <summary>
        /// True while the countdown runs; UpdateLanguage blanks the button text and OnEnable
        /// restarts the countdown based on it.
        /// </summary>
        private bool m_isActiveOrCoolingDown = false;

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the power by settings and actions.
        /// </summary>
        public void InitializePower(PowerUpID power, PerksPanel panel)
        {
            BonusText.Text = string.Empty;
            m_animator = Button.GetComponent<Animator>();
            m_power = power;
            // Icon indices in panel.Icons: StorkFund 0, InstaKill 1, FingerOfGod 2, GuardianShield
            // 3, so the array must hold the index used by the power being set up.
            if (power == PowerUpID.InstaKill)
            {
                GameController.ActiveSkillActivatedDelegate += ActiveSkillActivated;
                GameController.ActiveSkillDeactivatedDelegate += ActiveSkillDeactivated;
                Icon.sprite = panel.Icons[1];
            }
            else if (power == PowerUpID.StorkFund)
            {
                GameController.StageProgressUpdateDelegate += RefreshListItemHandler;
                Icon.sprite = panel.Icons[0];
            }
            else if (power == PowerUpID.GuardianShield)
            {
                GameController.StageChangedDelegate += StageChangedHandler;
                Icon.sprite = panel.Icons[3];
            }
            else if (power == PowerUpID.FingerOfGod)
            {
                Icon.sprite = panel.Icons[2];
            }
            
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            // Both infos are loaded before UpdateLanguage and UpdateUI, which dereference them.
            m_powerUpInfo = PowerUpModel.Instance.GetPerkInfo(power);
            m_activeSkill = (ActiveSkillInfo)SkillModel.Instance.AllSkillInfo[m_powerUpInfo.SkillID];

            UpdateLanguage();
            UpdateUI();
            PowerUpModel.Instance.PowerUpEarnedDelegate += PowerUpEarned;
        }

        #endregion

        #region Unity Methods

        private void OnDestroy()
        {
            // Unsubscribes from the model only while it still exists; the GameController removals
            // run for every power, because removing a handler that was never added leaves a
            // delegate unchanged.
            if (PowerUpModel.Instance != null)
                PowerUpModel.Instance.PowerUpEarnedDelegate -= PowerUpEarned;

            GameController.ActiveSkillActivatedDelegate -= ActiveSkillActivated;
            GameController.ActiveSkillDeactivatedDelegate -= ActiveSkillDeactivated;
            GameController.StageProgressUpdateDelegate -= RefreshListItemHandler;
            GameController.StageChangedDelegate -= StageChangedHandler;

        }

        private void OnEnable()
        {
            // Coroutines stop when the object is deactivated, so a countdown that was running is
            // restarted here; m_powerUpInfo is null until InitializePower.
            if (m_powerUpInfo != null && m_isActiveOrCoolingDown)
                UpdateUI();
        }
        #endregion

        #region Handlers

        void ActiveSkillActivated(ActiveSkillInfo info)
        {
            // Only the FingerOfGod skill disables this row; other skills are ignored.
            if (info.SkillID != ActiveSkillID.FingerOfGod)
                return;

            Button.interactable = false;

            m_animator.SetTrigger("Disabled");
        }

        void ActiveSkillDeactivated(ActiveSkillInfo info)
        {
            if (info.SkillID != ActiveSkillID.FingerOfGod)
                return;

            Button.interactable = true;
            m_animator.SetTrigger("Normal");
        }

        void RefreshListItemHandler()
        {
            // Rebuilds the description from the current gold-drop cash times the UI multiplier,
            // only for StorkFund.
            if (m_powerUpInfo.PowerUpID != PowerUpID.StorkFund)
                return;

            double GoldDrop = PowerUpModel.Instance.GetCashByBonusType(BonusType.GoldDrop);
            Description.Text = string.Format(LocalizationModel.Instance.GetLocalizedString("PERK_" + m_powerUpInfo.PowerUpID.ToString().ToUpper() + "_DESCRIPTION"), Utils.ShowDoubleInShortString(GoldDrop * GameVarsModel.UIMultiplier)); 
        }

        void StageChangedHandler(StageInfo stageInfo)
        {
            UpdateUI();
        }

        void PowerUpEarned(PowerUpID powerUp)
        {
            if (powerUp != m_powerUpInfo.PowerUpID)
                return;
            UpdateUI();
        }
        #endregion

        #region Actions

        /// <summary>
        /// Method activated when player presses the button.
        /// </summary>
        protected override void ButtonAction()
        {
            // Skill-backed perks activate their active skill; those with SkillID 0 or less go
            // through PowerUpActivated. UpdateUI runs even when spending fails, so the price and
            // count are redrawn.
            if (PowerUpModel.Instance.TrySpendPowerUp(m_powerUpInfo.PowerUpID))
            {
                if (m_powerUpInfo.SkillID > 0)
                {
                    PlayerModel.Instance.ActivateActiveSkill(m_powerUpInfo.SkillID);
                }
                else
                {
                    PowerUpModel.Instance.PowerUpActivated(m_powerUpInfo);
                    Debug.Break();
                }

                SoundModel.Instance.Play(SoundEnum.Button);
            }

            UpdateUI();
        }

        /// <summary>
        /// Updates the UI
        /// </summary>
        private void UpdateUI()
        {
            // && binds tighter than ||: ready when the skill has no entry, or when both its
            // cooldown and active timers are at or below zero.
            bool isReady = !SkillModel.Instance.AllSkillInfo.ContainsKey(m_powerUpInfo.SkillID) || m_activeSkill.CoolDownTimer <= 0 && m_activeSkill.ActiveTimer <= 0;


            // The cost is shown first and replaced by the owned count, e.g. "X 3", whenever the
            // inventory holds any.
            ButtonPrice.Text = PowerUpModel.Instance.PowerUpCost(m_powerUpInfo.PowerUpID).ToString();
            int count = PowerUpModel.Instance.GetPowerUpInventoryCount(m_powerUpInfo.PowerUpID);


            if (count > 0)
            {
                ButtonPrice.Text = "X " + count.ToString();
                Diamond.gameObject.SetActive(false);
                if (isReady)
                {
                    m_animator.SetTrigger("NormalUses");
                }
            }
            else
            {
                Button.interactable = true;
                Diamond.gameObject.SetActive(true);
                if (isReady)
                {
                    m_animator.SetTrigger("Normal");

                }
            }

            
            // Not ready: the button is disabled and the countdown restarted; the string form of
            // StopCoroutine is used because it only stops coroutines started by name.
            if (!isReady)
            {
                m_isActiveOrCoolingDown = true;
                m_activeAndCoolDownTime = Utils.DoubleToFloat(m_activeSkill.ActiveTimer + m_activeSkill.CoolDownTimer);

                Button.interactable = false;
                m_animator.SetTrigger("Disabled");
                StopCoroutine("DisplayButtonTimer");
                StartCoroutine("DisplayButtonTimer");

            }
            else
            {
                Button.interactable = true;
                m_isActiveOrCoolingDown = false;
            }
            
            
            UpdateLanguage();
        }

        private void PerkCoolDownFinished()
        {
            UpdateUI();
            Button.interactable = true;
            SetAnimatorNormalState();
        }

        /// <summary>
        /// Shows a timer in the button.
        /// </summary>
        /// <returns>Yielded result</returns>
        private IEnumerator DisplayButtonTimer()
        {
            while (true)
            {
                // Timers are reread on every tick, so a cooldown ended elsewhere also ends the
                // countdown; 125 seconds shows as 02:05.
                m_activeAndCoolDownTime = Utils.DoubleToFloat(m_activeSkill.ActiveTimer + m_activeSkill.CoolDownTimer);
                ButtonPrice.Text = string.Format("{0:00}:{1:00}", Mathf.Floor(m_activeAndCoolDownTime/60), Mathf.Floor(m_activeAndCoolDownTime%60));
                // The loop stops here and PerkCoolDownFinished redraws the row, re-enables the
                // button and picks the animator state.
                if (m_activeAndCoolDownTime <= 0)
                {
                    m_isActiveOrCoolingDown = false;
                    PerkCoolDownFinished();
                    break;
                }
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Updates the language.
        /// </summary>
        void UpdateLanguage()
        {
            LocalizationModel langSystem = LocalizationModel.Instance;
            Title.Text = langSystem.GetLocalizedString("PERK_" + m_powerUpInfo.PowerUpID.ToString().ToUpper());
            if (!m_isActiveOrCoolingDown)
            {
                ButtonText.Text = langSystem.GetLocalizedString("USE_PERK");
            }
            else
            {
                ButtonText.Text = string.Empty;
            }
            
            string descr = langSystem.GetLocalizedString("PERK_" + m_powerUpInfo.PowerUpID.ToString().ToUpper() + "_DESCRIPTION");

            // Only StorkFund and FingerOfGod descriptions are formatted: {0} is the bonus cash for
            // StorkFund, and for FingerOfGod {0} is the hold hit count and {1} the
            // FingerOfGodTimer active time.
            if (m_powerUpInfo.PowerUpID == PowerUpID.StorkFund)
            {
                descr = string.Format(descr, Utils.ShowDoubleInShortString(PowerUpModel.Instance.GetPerkBonusCashAmount() * GameVarsModel.UIMultiplier));
            }
            else if (m_powerUpInfo.PowerUpID == PowerUpID.FingerOfGod)
            {
                descr = string.Format(descr, ""+ GameVarsModel.PowerHoldingHitCount, "" + ((ActiveSkillInfo)SkillModel.Instance.AllSkillInfo[ActiveSkillID.FingerOfGodTimer]).GetActiveTime());
            }
            
            Description.Text = descr;
        }

        #endregion

        #region Interface Methods

        public override void ResetPerk()
        {
            base.ResetPerk();
            // The running countdown is stopped before UpdateUI redraws the row, which starts a new
            // one only if the skill is still busy; the perk's skill is then unlocked.
            StopCoroutine("DisplayButtonTimer");
            UpdateUI();
            SkillModel.Instance.UnlockSkill(m_powerUpInfo.SkillID);
        }
        #endregion

        #region Private Methods
        
        /// <summary>
        /// Sets the animator state in normal (tap or normal uses)
        /// </summary>
        private void SetAnimatorNormalState()
        {
            // Same trigger choice as UpdateUI: NormalUses when the perk is owned, otherwise
            // Normal.
            int count = PowerUpModel.Instance.GetPowerUpInventoryCount(m_powerUpInfo.PowerUpID);
            if (count > 0)
            {
                m_animator.SetTrigger("NormalUses");
            }
            else
            {
                m_animator.SetTrigger("Normal");
            }
        }

        #endregion
    }
}
