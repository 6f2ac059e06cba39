/*
 * Runs one reward's lifetime. EnterReward resets the claim flag and plays the entry animation;
 * ClaimReward pays gold through PowerUpModel at the tap area's position and plays the exit.
 */
using Telvano.TapHero;
using UnityEngine;

namespace Telvano.TapHero
{
    public class RewardLogic : MonoBehaviour
    {
        public BonusType BonusType;
        public Animator animator;

        private RewardTapArea m_TapArea;

        private float m_Timer;
        public float MaxLifeTime = 5;
        private bool m_Claimed;

        private void Awake()
        {
            m_TapArea = GetComponentInChildren<RewardTapArea>();
        }

        public void EnterReward(BonusType bonusType)
        {
            BonusType = bonusType;
            animator.SetTrigger("Enter");
            m_Claimed = false;
        }

        public void ExitReward()
        {
            animator.SetTrigger("Exit");
        }

        public void ClaimReward()
        {
            var amount = Singleton<PowerUpModel>.Instance.GetCashByBonusType(BonusType);
            Singleton<PowerUpModel>.Instance.UseGoldPowerUp(amount, m_TapArea.transform.position, 20, false);
            // Stops listening for taps so the same reward cannot be claimed twice.
            m_TapArea.Disable();

            m_Claimed = true;
            m_Timer = 0;

            ExitReward();
        }

        /// <summary>
        /// An unclaimed reward pays out by itself after MaxLifeTime seconds, 5 by default.
        /// ClaimReward zeroes the timer, so the next entry counts from 0.
        /// </summary>
        private void Update()
        {
            if(!m_Claimed)
            {
                m_Timer += Time.deltaTime;
                if(m_Timer > MaxLifeTime)
                {
                    ClaimReward();
                }
            }
        }
    }
}
