/*
 * Owns a single reward object that is created once in Awake and reused. CreateReward counts it as
 * active, notifies listeners and replays its entry, while HandleDestoryReward lowers the count and
 * notifies again. Only gold drops spawn this reward; power-up rewards go straight to PowerUpModel.
 */
using Telvano.TapHero;
using UnityEngine;

namespace Telvano.TapHero
{
    public class RewardController : Singleton<RewardController>
    {
        public GameObject RewardPrefab;
        private RewardLogic m_Reward;

        /// <summary>
        /// The count is static, so it is shared by all instances, and listeners receive the new
        /// count.
        /// </summary>
        private static int ActiveRewards;
        public static System.Action<int> RewardCreatedDelegate;
        public static System.Action<int> RewardDestroyedDelegate;

        private void Awake()
        {
            m_instance = this;
            InitReward();
        }

        private void InitReward()
        {
            m_Reward = Instantiate(RewardPrefab).GetComponent<RewardLogic>();
            // StageController's instance must already exist when this Awake runs.
            m_Reward.transform.parent = Singleton<StageController>.Instance.transform.parent;
            m_Reward.transform.localPosition = Vector3.zero;
            m_Reward.gameObject.SetActive(false);
        }

        private void Start()
        {

        }

        private void CreateReward(BonusType bonusType, bool randomDirection = true, bool directionRight = true)
        {
            ActiveRewards++;

            if (RewardCreatedDelegate != null)
            {
                RewardCreatedDelegate(ActiveRewards);
            }

            // Calling this again while a reward is showing reuses the same object, restarting its
            // entry and raising the count.
            m_Reward.gameObject.SetActive(true);
            m_Reward.EnterReward(bonusType);
        }

        public void HandleDestoryReward()
        {
            ActiveRewards--;

            if (RewardDestroyedDelegate == null)
            {
                return;
            }

            RewardDestroyedDelegate(ActiveRewards);
        }

        public void ActivateBonusGold(BonusType bonusType)
        {
            if(bonusType == BonusType.GoldDrop)
            {
                CreateReward(bonusType);
            }
        }

        public void TestReward()
        {
            CreateReward(BonusType.GoldDrop);
        }

        public void ActivateRewardPowerUp(PowerUpInfo powerUp, Vector3 position)
        {
            if (powerUp == null)
            {
                return;
            }

            // Marks the skill as a reward copy before activation, so from then on its GetMagnitude
            // returns the copied best magnitude.
            if (powerUp.SkillID != 0)
            {
                ((ActiveSkillInfo)Singleton<SkillModel>.Instance.AllSkillInfo[powerUp.SkillID]).SetAsRewardSkillAndCopyMagnitude();
            }

            Singleton<PowerUpModel>.Instance.PowerUpActivated(powerUp, position);
        }

        private void ConfirmedViewAd()
        {

        }

        private void CancelViewAd()
        {

        }
    }
}
