using System.Collections;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// Shows the enemy that StageModel spawns, plays its animations,
    /// and drops its gold when it dies.
    /// </summary>
    public class EnemyController : Singleton<EnemyController>
    {
        #region Fields
        // Prefabs with an Enemy component
        public GameObject EnemyPrefab;
        public GameObject BossPrefab;
        public GameObject PinhataPrefab;

        // Where the enemy stands
        public Transform EnemyArea;

        // Coins the gold of a dead enemy is split into
        public int CoinsPerEnemy = 3;
        public int CoinsPerBoss = 8;

        public Enemy CurrentEnemyGO { get; private set; }

        private int m_CurrentEnemyStage;
        private bool m_CoinsPreloaded;
        private bool m_BossMusicOn;
        #endregion

        #region Unity API
        private void Awake()
        {
            m_instance = this;
            GameController.EnemySpawnedDelegate += EnemySpawnedHandler;
            GameController.EnemyDeadDelegate += EnemyDeadHandler;
            GameController.GameLoadedDelegate += GameLoadedHandler;
        }

        private void OnDestroy()
        {
            GameController.EnemySpawnedDelegate -= EnemySpawnedHandler;
            GameController.EnemyDeadDelegate -= EnemyDeadHandler;
            GameController.GameLoadedDelegate -= GameLoadedHandler;
        }
        #endregion

        #region Handlers
        /// <summary>
        /// The coins are made once the game is loaded: by then Main is the active scene (at Start the splash scene
        /// still is, and unloading it would take the coins with it)
        /// </summary>
        private void GameLoadedHandler()
        {
            if (!m_CoinsPreloaded)
            {
                DroppedCoin.PreloadCoins();
                m_CoinsPreloaded = true;
            }
        }

        private void EnemySpawnedHandler(EnemyInfo enemyInfo)
        {
            ClearEnemy();

            GameObject prefab = enemyInfo.IsBoss ? BossPrefab : (enemyInfo.IsPinhata ? PinhataPrefab : EnemyPrefab);
            GameObject enemyObject = Instantiate(prefab, EnemyArea);
            enemyObject.transform.localPosition = Vector3.zero;
            enemyObject.SetActive(true);

            CurrentEnemyGO = enemyObject.GetComponent<Enemy>();
            CurrentEnemyGO.Spawn();
            m_CurrentEnemyStage = Singleton<StageModel>.Instance.CurrentStage;
            Singleton<StageController>.Instance.CurrentEnemyPosition = CurrentEnemyGO.DamageArea.transform.position;

            if (enemyInfo.IsBoss != m_BossMusicOn)
            {
                m_BossMusicOn = enemyInfo.IsBoss;
                SoundModel.Instance.Play(m_BossMusicOn ? SoundEnum.BossMusic : SoundEnum.LevelMusic);
            }
        }

        private void EnemyDeadHandler(EnemyInfo enemyInfo)
        {
            Vector3 dropPosition = Vector3.up * 2;
            if (CurrentEnemyGO != null)
            {
                dropPosition = CurrentEnemyGO.DamageArea.transform.position;
                Enemy deadEnemy = CurrentEnemyGO;
                CurrentEnemyGO = null;
                deadEnemy.Die();
                StartCoroutine(RemoveAfterDeathAnimation(deadEnemy.gameObject));
            }

            DropGold(enemyInfo, dropPosition);
        }
        #endregion

        #region Public
        public void PlayAnimation(EnemyAnimations enemyAnimation, bool force)
        {
            if (CurrentEnemyGO != null)
            {
                CurrentEnemyGO.PlayAnimation(enemyAnimation.ToString(), force);
            }
        }

        /// <summary>
        /// Takes the enemy off the screen (it is replaced, not killed)
        /// </summary>
        public void ClearEnemy()
        {
            if (CurrentEnemyGO != null)
            {
                Destroy(CurrentEnemyGO.gameObject);
                CurrentEnemyGO = null;
            }
        }

        public void QA_InstaKillEnemy()
        {
            EnemyInfo enemy = Singleton<StageModel>.Instance.CurrentEnemy;
            if (enemy != null && !enemy.IsDead)
            {
                double damage = enemy.CurrentHP;
                Singleton<StageModel>.Instance.DamageCurrentEnemy(damage, 0, 0f, false);
            }
        }
        #endregion

        #region Gold
        /// <summary>
        /// The gold of the dead enemy, by its kind and the player's gold bonuses, falls as coins
        /// </summary>
        private void DropGold(EnemyInfo enemyInfo, Vector3 position)
        {
            PlayerModel playerModel = Singleton<PlayerModel>.Instance;
            double gold = Singleton<StageModel>.Instance.GetStageBaseGold(m_CurrentEnemyStage);
            int coins = CoinsPerEnemy;

            if (enemyInfo.IsBoss)
            {
                gold *= GameVarsModel.BossGoldMultiplier * (1 + playerModel.GetStatBonus(BonusType.GoldBoss));
                coins = CoinsPerBoss;
            }
            else if (enemyInfo.IsPinhata)
            {
                gold *= GameVarsModel.PinhataGoldMultiplier * (1 + playerModel.GetStatBonus(BonusType.GoldPinhataPassive) + playerModel.GetStatBonus(BonusType.GoldPinhataGizmo));
                coins = CoinsPerBoss;
            }
            else
            {
                gold *= 1 + playerModel.GetStatBonus(BonusType.GoldMinion);
            }

            if (UnityEngine.Random.value < playerModel.GetStatBonus(BonusType.Gold10xChance))
            {
                gold *= 10;
            }

            if (gold < coins)
            {
                coins = 1;
            }

            for (int i = 0; i < coins; i++)
            {
                Vector3 coinPosition = position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-0.5f, 0.5f), 0f);
                DroppedCoin.ShowCoin(gold / coins, coinPosition);
            }
        }

        private IEnumerator RemoveAfterDeathAnimation(GameObject enemyObject)
        {
            yield return new WaitForSeconds(GameVarsModel.MonsterDeathAnimationTime);
            Destroy(enemyObject);
        }
        #endregion
    }
}
