using System.Collections.Generic;
using UnityEngine;
using Telvano.Ads;

namespace Telvano.TapHero
{
    /// <summary>
    /// Now and then a reward flies across the screen. Tapped, it offers its reward
    /// for watching a video (or gives it at once when it needs none); the reward is
    /// paid through RewardController.
    /// </summary>
    public class FlyingRewardController : Singleton<FlyingRewardController>
    {
        #region Fields
        // Prefab of the flying reward; its BoxCollider is what the player taps
        public GameObject FlyingRewardPrefab;

        // Seconds the reward takes to cross the screen along its path
        public float FlightTime = 12f;

        public PowerUpInfo FlyingPowerUp { get; private set; }
        public bool IsFlying { get { return m_FlyingReward.activeSelf; } }

        private GameObject m_FlyingReward;
        private BoxCollider m_TouchCollider;
        private Vector3[] m_ControlPoints;
        private float m_FlightTimer;
        private float m_NextSpawnTimer;
        private int m_FailedSpawns;
        private bool m_GameLoaded;
        #endregion

        #region Unity API
        private void Awake()
        {
            m_instance = this;

            m_FlyingReward = Instantiate(FlyingRewardPrefab, transform);
            m_TouchCollider = m_FlyingReward.GetComponent<BoxCollider>();
            m_FlyingReward.SetActive(false);

            GameController.GameLoadedDelegate += GameLoadedHandler;
        }

        private void OnDestroy()
        {
            GameController.GameLoadedDelegate -= GameLoadedHandler;
            TouchModel.s_touchBeginEvent -= RewardTouchedHandler;
        }

        private void Update()
        {
            if (!m_GameLoaded)
            {
                return;
            }

            if (IsFlying)
            {
                Fly();
                return;
            }

            m_NextSpawnTimer -= Time.deltaTime;
            if (m_NextSpawnTimer <= 0)
            {
                ResetSpawnTimer();
                TrySpawn();
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Sends one of the flying rewards across the screen now
        /// </summary>
        public void SpawnFlyingReward()
        {
            PowerUpInfo powerUp = PickFlyingReward();
            if (powerUp != null)
            {
                Spawn(powerUp);
            }
        }

        /// <summary>
        /// Sends the given reward across the screen now
        /// </summary>
        public void ForceSpawn(PowerUpID powerUpID)
        {
            Spawn(Singleton<PowerUpModel>.Instance.RewardPowerUpInfo[powerUpID]);
        }
        #endregion

        #region Spawning
        private void GameLoadedHandler()
        {
            m_GameLoaded = true;
            ResetSpawnTimer();
        }

        private void ResetSpawnTimer()
        {
            m_NextSpawnTimer = Random.Range(GameVarsModel.MinFlyingRewardsSeconds, GameVarsModel.MaxFlyingRewardsSeconds);
        }

        /// <summary>
        /// Spawns by chance; every failed try makes the next one likelier
        /// </summary>
        private void TrySpawn()
        {
            if (!Singleton<GameModel>.Instance.OptionsFlyingRewardVideo ||
                Singleton<StageModel>.Instance.CurrentStage < GameVarsModel.MinStageForFlyingRewards ||
                ModalPanelModel.AllPanels.Count > 0)
            {
                return;
            }

            float chance = GameVarsModel.ChanceToSpawnFlyingReward + m_FailedSpawns * GameVarsModel.BonusChancePerFlyingRewardFail;
            if (Random.value < chance)
            {
                m_FailedSpawns = 0;
                SpawnFlyingReward();
            }
            else
            {
                m_FailedSpawns++;
            }
        }

        /// <summary>
        /// One of the rewards that can fly, weighted by their chance
        /// </summary>
        private PowerUpInfo PickFlyingReward()
        {
            List<PowerUpInfo> flyingRewards = new List<PowerUpInfo>();
            double totalChance = 0;
            foreach (PowerUpInfo powerUp in Singleton<PowerUpModel>.Instance.RewardPowerUpInfo.Values)
            {
                if (powerUp.FlyingReward)
                {
                    flyingRewards.Add(powerUp);
                    totalChance += powerUp.Chance;
                }
            }

            double pick = Random.value * totalChance;
            foreach (PowerUpInfo powerUp in flyingRewards)
            {
                pick -= powerUp.Chance;
                if (pick <= 0)
                {
                    return powerUp;
                }
            }

            return flyingRewards.Count > 0 ? flyingRewards[flyingRewards.Count - 1] : null;
        }

        private void Spawn(PowerUpInfo powerUp)
        {
            if (IsFlying)
            {
                return;
            }

            FlyingPowerUp = powerUp;
            m_ControlPoints = Singleton<BezierController>.Instance.GenerateRandomControlPointsFlyingReward();
            m_FlightTimer = 0;
            m_FlyingReward.transform.position = m_ControlPoints[0];
            m_FlyingReward.SetActive(true);

            TouchModel.s_touchBeginEvent += RewardTouchedHandler;
        }

        private void Fly()
        {
            BezierController bezier = Singleton<BezierController>.Instance;
            int totalPaths = bezier.GetTotalPaths(m_ControlPoints);

            m_FlightTimer += Time.deltaTime;
            float progress = m_FlightTimer / FlightTime * totalPaths;
            int currentPath = (int)progress;

            if (currentPath >= totalPaths)
            {
                // Flew away untouched
                HideFlyingReward();
                return;
            }

            m_FlyingReward.transform.position = bezier.CalculateNextMoveBetweenPaths(progress - currentPath, m_ControlPoints, currentPath);
        }

        private void HideFlyingReward()
        {
            TouchModel.s_touchBeginEvent -= RewardTouchedHandler;
            m_FlyingReward.SetActive(false);
        }
        #endregion

        #region Claiming
        private void RewardTouchedHandler(int touchId, Vector3 position)
        {
            if (ModalPanelModel.AllPanels.Count > 0)
            {
                return;
            }

            Vector3 touchPos = Singleton<StageController>.Instance.MainCamera.ScreenToWorldPoint(position);
            touchPos.z = -50;

            RaycastHit hit;
            int rayMask = 1;
            if (Physics.Raycast(touchPos, Vector3.forward, out hit, 100, rayMask) && hit.collider == m_TouchCollider)
            {
                ClaimFlyingReward();
            }
        }

        private void ClaimFlyingReward()
        {
            PowerUpInfo powerUp = FlyingPowerUp;
            Vector3 position = m_FlyingReward.transform.position;
            HideFlyingReward();

            if (!powerUp.Video)
            {
                PayReward(powerUp, position);
                return;
            }

            Singleton<ModalPanelModel>.Instance.CreateWatchVideoModalPanel(panel => WatchVideo(powerUp, position), null, powerUp);
        }

        private void WatchVideo(PowerUpInfo powerUp, Vector3 position)
        {
            AdsManager.Instance.RewardedVideo(
                () =>
                {
                    WatchVideoModalPanel.PlayingVideo = false;
                    PayReward(powerUp, position);
                },
                () => WatchVideoModalPanel.PlayingVideo = false,
                () => WatchVideoModalPanel.PlayingVideo = false);
        }

        private void PayReward(PowerUpInfo powerUp, Vector3 position)
        {
            Singleton<RewardController>.Instance.ActivateRewardPowerUp(powerUp, position);

            if (powerUp.PowerUpID == PowerUpID.FTUEReward)
            {
                Singleton<MenuController>.Instance.SetFTUEEvent(MenuController.FTUEEvent.RewardVideo);
            }
        }
        #endregion
    }
}
