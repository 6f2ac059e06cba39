/*
 * Runs a fast-forward balance simulation. AddSimulationTime raises a target time and starts the
 * Simulation coroutine, which advances in fixed 0.076 s tap steps and, whenever gold changes,
 * spends it on the cheapest player, hero or active-skill upgrade. When a boss outlasts its timer,
 * the run drops into farming until the next purchase. Events from GameController, subscribed in
 * Awake, become graph points on GraphPanel and label text, each stamped with the simulated clock
 * m_elapsedTime. The price arrays cover the player and 33 heroes plus six active skills, and they
 * are refilled before each purchase decision.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class ProgressToolController : Singleton<ProgressToolController>
    {
        /// <summary>
        /// Short-number string parsed by Utils.ShowShortStringInDouble and assigned as the player's
        /// DPS in DisplayAllBosesHP.
        /// </summary>
        public string StartPlayerDPS = "100";
        /// <summary>
        /// Simulated taps per coroutine frame; larger values reach the target in fewer frames but
        /// refresh the labels less often.
        /// </summary>
        public int StepsPerIteration = 100;

        #region PanelStats
        public TextMeshProUGUI Gold;
        public TextMeshProUGUI Diamonds;
        public TextMeshProUGUI Fragments;
        public TextMeshProUGUI Stage;
        public TextMeshProUGUI ElapsedTime;
        public TextMeshProUGUI PlayerLevel;
        public TextMeshProUGUI AlliesLevel;
        public TextMeshProUGUI PlayerDMG;
        public TextMeshProUGUI AlliesDPS;
        public TextMeshProUGUI[] AlliesLevels;
        public TextMeshProUGUI[] ActiveSkillsLevels;
        public TextMeshProUGUI[] EquipmentBonus;
        public TextMeshProUGUI[] GizmoLevels;

        public TextMeshProUGUI[] PassiveBonus;
        public TextMeshProUGUI[] GizmoBonus;
        #endregion

        /// <summary>
        /// Simulated clock in seconds, advanced only through AddTime; every graph point uses it as
        /// its x value.
        /// </summary>
        private double m_elapsedTime;
        /// <summary>
        /// Target time the Simulation loop runs up to; AddSimulationTime adds to it, so repeated
        /// calls extend the target rather than reset it.
        /// </summary>
        private double m_nextSimulationTime;
        /// <summary>
        /// Highest stage already plotted; StageProgressHandler adds a point only when the current
        /// stage exceeds it.
        /// </summary>
        private int m_currentStage;
        /// <summary>
        /// Simulated time at which the current boss spawned, recorded by EnemySpawnedHandler.
        /// </summary>
        private double m_bossElapsedTime;
        private bool m_bossActive;
        /// <summary>
        /// Set when a boss timer runs out; the next successful purchase clears it, moves to the
        /// next stage and turns auto-advance back on.
        /// </summary>
        private bool m_isFarming;
        private int m_enemiesKilled;
        private int DisplayFarmedEveryNth = 10;
        /// <summary>
        /// Order matters: the index of a bonus here selects the PassiveBonus label that
        /// SkillStateChangedHandler writes.
        /// </summary>
        private BonusType[] PassiveBonuses = {
            BonusType.ThisHeroDamage,
            BonusType.TapDamagePassive,
            BonusType.TapDamageFromDPS,
            BonusType.CritDamagePassive,
            BonusType.CritChance,
            BonusType.AllBossDamage,
            BonusType.GoldAll,
            BonusType.GoldPinhataPassive,
            BonusType.AllDamage
        };

        /// <summary>
        /// Used only for membership tests in SkillStateChangedHandler; no label is written for
        /// these bonuses.
        /// </summary>
        private BonusType[] GizmoBonuses = {
            BonusType.AllDamageGizmo,
            BonusType.GoldBoss,
            BonusType.GoldMinion,
            BonusType.BossLife,
            BonusType.CritChance,

            BonusType.BossTime,
            BonusType.SkillConstantDamageCD,
            BonusType.SkillCriticalChanceBoostCD,
            BonusType.SkillHeroesAttackSpeedIncreaseCD,
            BonusType.SkillTapGoldCD,
            BonusType.SkillTapDamageIncreaseCD,
            BonusType.SkillBurstDamageCD,
            BonusType.SkillConstantDamageDuration,
            BonusType.SkillCriticalChanceBoostDuration,
            BonusType.SkillHeroesAttackSpeedIncreaseDuration,
            BonusType.SKillTapGoldDuration,
            BonusType.SkillTapDamageIncreaseDuration,
            BonusType.CritDamageGizmo,
            BonusType.PinhataChance,
            BonusType.GoldPinhataGizmo,
            BonusType.GoldAll,
            BonusType.Gold10xChance,
            BonusType.GraduationFragment,
            BonusType.AllUpgradeCost,
            BonusType.MonstersRequiredToAdvance,
            BonusType.GizmoDamageBoost,
            BonusType.TapDamageGizmo

        };
        private BonusType[] EquipmentBonuses = {
            BonusType.AllDamageCustomization,
            BonusType.GoldAll,
            BonusType.CritChance,
            BonusType.TapDamagePassive
        };
        private BonusType[] ActiveSkillBonuses = {
            BonusType.BurstDamage,
            BonusType.ConstantDamage,
            BonusType.CritChance,
            BonusType.HeroAttackSpeedActive,
            BonusType.TapDamageActive,
            BonusType.GoldTap
        };
        private BonusType[] MegaPowerBonuses = {
            BonusType.HoldButtonDamage,
            BonusType.InstaKill,
            BonusType.GoldDrop
        };
        /// <summary>
        /// Gold value at the last CheckGoldChanged call; LevelAndSkillUp compares prices against
        /// this snapshot, not the live gold.
        /// </summary>
        private double m_lastGoldChecked;

        public TextMeshProUGUI DPS;

        public bool DisplayEnemies;
        
        public GameObject[] SimulationButtons;

        private void Awake()
        {
            // Index 0 is the player and 1 to 33 are heroes by HeroID; the six skill slots are
            // offsets from SkillID.TapDamageBoost.
            m_levelUpPrices = new double[34];
            m_activeSkillsPrices = new double[6];

			// Each handler below stamps its graph point with the value of m_elapsedTime at the
			// moment the event arrives.
			GameController.EnemyDeadDelegate += EnemyDeadHandler;
			GameController.EnemySpawnedDelegate += EnemySpawnedHandler;
			GameController.GoldUpdateDelegate += GoldUpdatedHandler;
            GameController.StageProgressUpdateDelegate += StageProgressHandler;
            GameController.AllHeroesDPSUpdatedDelegate += DPSUpdateHandler;
            GameController.PlayerStatsUpdatedDelegate += PlayerStatsUpdateHandler;
            GameController.SkillStateChangedDelegate += SkillStateChangedHandler;

        }
        // Start is called before the first frame update
        void Start()
        {
        }

        /// <summary>
        /// The buttons stay disabled until Simulation catches up with the target time and turns
        /// them back on.
        /// </summary>
        public void AddSimulationTime(float time)
        {
            m_nextSimulationTime += time;
            SetActiveButtons(false);
            StartCoroutine("Simulation");
        }

        void SetActiveButtons(bool active)
        {
            foreach(var button in SimulationButtons)
            {
                button.GetComponent<Button>().interactable = active;
            }
        }

        public void AddTime(float time)
        {
            m_elapsedTime += time;
        }

        /// <summary>
        /// Each frame runs StepsPerIteration steps of 0.076 s, so 100 steps cover 7.6 simulated
        /// seconds. The target is checked only between frames, so the clock can pass it by up to
        /// one frame's worth.
        /// </summary>
        IEnumerator Simulation()
        {
            while (m_elapsedTime < m_nextSimulationTime)
            {
                for(int i = 0; i < StepsPerIteration; i++)
                {
                    // Purchases are tried only when gold differs from the last snapshot, which
                    // skips the price scans on steps with no income.
                    if (CheckGoldChanged())
                    {
                        LevelAndSkillUp();
                    }
                    SimulateTapAttack();
                    AddTime(0.076f);
                    // When more time has passed since the boss spawned than the stage's boss timer
                    // allows, the boss's remaining HP is plotted as series 3 and auto-advance is
                    // switched off. The stage model then handles the failure, and the run is left
                    // in farming mode.
                    if(m_bossActive && Singleton<StageModel>.Instance.CurrentEnemy.IsBoss)
                    {
                        if(m_elapsedTime-m_bossElapsedTime > Singleton<StageModel>.Instance.GetBossTimerInSeconds())
                        {
                            Singleton<GraphPanel>.Instance.EnemyHPGraph.AddPoint(m_elapsedTime, Singleton<StageModel>.Instance.CurrentEnemy.CurrentHP, 3);
                            Singleton<GraphPanel>.Instance.DrawGraphs();
                            Singleton<GameModel>.Instance.SetOptionsAutoAdvance(false);
                            Singleton<StageModel>.Instance.KillBossInTimeFail();
                            m_bossActive = false;
                            m_isFarming = true;
                        }
                    }
                }
                // Labels refresh once per frame, after all of that frame's steps.
                Gold.text = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.GoldNormal);
                Stage.text = "STAGE_" + Singleton<StageModel>.Instance.CurrentStage
                        + " : KILL_" + Singleton<StageModel>.Instance.KillsInWave + "(" + Utils.ShowDoubleInShortString(Singleton<StageModel>.Instance.CurrentEnemy.CurrentHP) + ")";
                ElapsedTime.text = Utils.ShowTimeSpan(TimeSpan.FromSeconds(m_elapsedTime), true) + " / " + Utils.ShowTimeSpan(TimeSpan.FromSeconds(m_nextSimulationTime), true);
                yield return null;
            }
            SetActiveButtons(true);
            yield return null;
        }

        /// <summary>
        /// Returns true and stores the new value whenever PlayerModel.Gold differs from the
        /// snapshot; the first call returns true unless gold is exactly 0.
        /// </summary>
        bool CheckGoldChanged()
        {
            if(m_lastGoldChecked != Singleton<PlayerModel>.Instance.Gold)
            {
                m_lastGoldChecked = Singleton<PlayerModel>.Instance.Gold;
                return true;
            }
            return false;
        }

        private double[] m_levelUpPrices;
        private double[] m_activeSkillsPrices;
        private int m_cheapestActiveSkillID;

        /// <summary>
        /// Refreshes every price first, then picks a target; only criterion 0 chooses the cheapest
        /// entry, and any other value leaves heroID at 0, the player.
        /// </summary>
        void LevelAndSkillUp(int levelUpCriterion = 0)
        {
            UpdateLevelUpPrices();
            int heroID = 0;

            switch (levelUpCriterion)
            {
                case 0: //cheapest hero
                    heroID = GetHeroIDWithCheapestPrice();
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }
            // At most one purchase per gold change; leftover gold waits until gold changes again.
            if(m_levelUpPrices[heroID] <= m_lastGoldChecked)
            {
                LevelUp(heroID);
                // After a boss failure, any purchase is taken as enough progress to retry: the
                // stage advances and auto-advance is re-enabled.
                if(m_isFarming)
                {
                    m_isFarming = false;
                    Singleton<StageModel>.Instance.MoveToNextStage();
                    Singleton<GameModel>.Instance.SetOptionsAutoAdvance(true);
                }
            }
            
        }

        /// <summary>
        /// For id 0 the gold buys either a player level or the cheapest active skill. For other
        /// ids, a locked hero is unlocked; an unlocked hero buys its next pending skill first and
        /// otherwise gains a level.
        /// </summary>
        void LevelUp(int heroID)
        {
            if (heroID == 0)
            {
                //Caso seja a evolução do player
                if(m_levelUpPrices[heroID] < m_activeSkillsPrices[m_cheapestActiveSkillID])
                {
                    Singleton<PlayerModel>.Instance.UpgradePlayer();
                    PlayerLevel.text = Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel.ToString();
                    Singleton<GraphPanel>.Instance.LevelsGraph.AddPoint(m_elapsedTime, Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel, 0);
                    Singleton<GraphPanel>.Instance.DrawGraphs();
                    AlliesLevels[heroID].text = "Player = " + Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel;
                }
                else
                {
                    // Skill id comes from the same offset from SkillID.TapDamageBoost used by
                    // GetNextUpgradeCostForActiveSkill.
                    var activeSkillInfo = (ActiveSkillInfo)Singleton<SkillModel>.Instance.AllSkillInfo[SkillID.TapDamageBoost + m_cheapestActiveSkillID];
                    Singleton<PlayerModel>.Instance.SpendGold(m_activeSkillsPrices[m_cheapestActiveSkillID], "UpgradeSkill");
                    activeSkillInfo.UpgradeSkill();
                    ActiveSkillsLevels[m_cheapestActiveSkillID].text = "Skill_" + m_cheapestActiveSkillID + " = " + activeSkillInfo.SkillLevel;
                }
            }
            else
            {
                var allyInfo = Singleton<HeroesModel>.Instance.AllHeroInfo[(HeroID)heroID];
                if (allyInfo.IsUnlocked())
                {
                    //Unlock next skill
                    if (allyInfo.NextToBeBoughtSkill != null)
                    {
                        allyInfo.UnlockNextSkill();

                        Singleton<GraphPanel>.Instance.EventsGraph.AddPoint(m_elapsedTime, 0, 15);
                        Singleton<GraphPanel>.Instance.DrawGraphs();
                    }
                    else
                    {
                        Singleton<HeroesModel>.Instance.UpgradeHero((HeroID)heroID);
                        var alliesLevel = AchievementsModel.GetAlliesLevel();
                        AlliesLevel.text = alliesLevel.ToString();
                        Singleton<GraphPanel>.Instance.AlliesLevelsGraph.AddPoint(m_elapsedTime, alliesLevel, 0);
                        Singleton<GraphPanel>.Instance.DrawGraphs();
                        AlliesLevels[heroID].text = "Hero" + heroID + " = " + Singleton<HeroesModel>.Instance.AllHeroInfo[(HeroID)heroID].HeroLevel;
                    }
                }
                else
                {
                    Singleton<HeroesModel>.Instance.UnlockHero((HeroID)heroID);
                    Singleton<GraphPanel>.Instance.EventsGraph.AddPoint(m_elapsedTime, 0, 14);
                    Singleton<GraphPanel>.Instance.DrawGraphs();
                }
            }
        }

        /// <summary>
        /// Linear scan over all 34 entries. Strict less-than keeps the lowest id on ties, e.g.
        /// prices {50, 40, 40, ...} give id 1, and the player wins any tie.
        /// </summary>
        int GetHeroIDWithCheapestPrice()
        {
            int heroID = 0;
            double minimalPrice = Double.MaxValue;
            for(int i = 0; i < 34; i++)
            {
                if(m_levelUpPrices[i] < minimalPrice)
                {
                    minimalPrice = m_levelUpPrices[i];
                    heroID = i;
                }
            }
            return heroID;
        }

        /// <summary>
        /// Must run before GetHeroIDWithCheapestPrice and LevelUp, which read these arrays and
        /// m_cheapestActiveSkillID.
        /// </summary>
        void UpdateLevelUpPrices()
        {
            m_levelUpPrices[0] = Singleton<PlayerModel>.Instance.PlayerInfo.NextUpgradeCost;
            for (int i = 1; i < 34; i++)
            {
                m_levelUpPrices[i] = Singleton<HeroesModel>.Instance.AllHeroInfo[(HeroID)i].NextUpgradeCost;
                
            }
            for(int i = 0; i < 6; i++)
            {
                m_activeSkillsPrices[i] = GetNextUpgradeCostForActiveSkill(i);
            }

            m_cheapestActiveSkillID = GetCheapestActiveSkillID();
        }

        /// <summary>
        /// Strict comparison keeps the lowest index among equal prices.
        /// </summary>
        int GetCheapestActiveSkillID()
        {
            int activeSkillID = int.MaxValue;
            double minimalPrice = double.MaxValue;
            for(int i = 0; i < 6; i++)
            {
                if(m_activeSkillsPrices[i] < minimalPrice)
                {
                    minimalPrice = m_activeSkillsPrices[i];
                    activeSkillID = i;
                }
            }

            return activeSkillID;
        }

        double GetNextUpgradeCostForActiveSkill(int i)
        {
            var activeSkill = (ActiveSkillInfo)Singleton<SkillModel>.Instance.AllSkillInfo[SkillID.TapDamageBoost + i];
            return activeSkill.GetNextUpgradeCost();

        }

        /// <summary>
        /// One tap. If a GoldTap bonus is active, it first adds gold. Then it deals tap damage; a
        /// crit multiplies that damage by the crit multiplier times a random factor from 0.3 to 1,
        /// e.g. 100 damage with multiplier 10 and factor 0.5 gives 500.
        /// </summary>
        void SimulateTapAttack()
        {
            double goldBonus = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GoldTap);
            if (goldBonus > 0)
            {
                // Stage base gold times the bonus, floored at 1, e.g. base 0.5 with bonus 0.2
                // gives 0.1, raised to 1.
                double totalGold = Singleton<StageModel>.Instance.GetStageBaseGold(Singleton<StageModel>.Instance.CurrentStage) * goldBonus;
                if (totalGold < 1)
                {
                    totalGold = 1;
                }
                Singleton<PlayerModel>.Instance.AddGold(totalGold);
            }

            double totalDamage = Singleton<PlayerModel>.Instance.GetTapDamage();
            // CriticalChance acts as a probability compared with a uniform roll between 0 and 1.
            bool isCrit = UnityEngine.Random.value < Singleton<PlayerModel>.Instance.PlayerInfo.CriticalChance;
            if (isCrit)
            {
                float critPower = UnityEngine.Random.Range(0.3f, 1f);
                totalDamage *= Singleton<PlayerModel>.Instance.PlayerInfo.CriticalDamageMultiplier * critPower;
            }

            Singleton<StageModel>.Instance.DamageCurrentEnemy(totalDamage, true);
        }

        /// <summary>
        /// Fixes the player DPS from StartPlayerDPS, then for 8000 consecutive stages plots the
        /// time to finish each stage against ten minions' base HP plus the boss HP, unlocking and
        /// entering the next stage each time. It draws once at the end.
        /// </summary>
        void DisplayAllBosesHP()
        {
            Singleton<PlayerModel>.Instance.DPSPlayer = Utils.ShowShortStringInDouble(StartPlayerDPS);
            for(int i = 0; i < 8000; i++)
            {

                var minionLife = Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.CurrentStage);
                var bossLife = Singleton<StageModel>.Instance.GetBossHP(Singleton<StageModel>.Instance.CurrentStage);

                var stageTimeText = Singleton<StageModel>.Instance.StringTimeToFinishCurrentStage();
                var stageTime = Singleton<StageModel>.Instance.TimeToFinishCurrentStage(0, false);
                Singleton<StageModel>.Instance.UnlockNextStage();
                Singleton<StageModel>.Instance.MoveToNextStage();
                Singleton<GraphPanel>.Instance.EnemyHPGraph.AddPoint(stageTime, (minionLife * 10 + bossLife), 0);

            }
            Singleton<GraphPanel>.Instance.DrawGraphs();
        }

        /// <summary>
        /// Counts every death, but only boss deaths are plotted at their max HP: series 2 for
        /// pinhata bosses and series 1 for the rest.
        /// </summary>
        void EnemyDeadHandler(EnemyInfo enemyInfo)
        {
            m_enemiesKilled++;

            if (enemyInfo.IsPinhata)
            {
                if (enemyInfo.IsBoss)
                {
                    Singleton<GraphPanel>.Instance.EnemyHPGraph.AddPoint(m_elapsedTime, enemyInfo.MaxHP, 2);
                    Singleton<GraphPanel>.Instance.DrawGraphs();
                }
                
            }
            else
            {
                if (enemyInfo.IsBoss)
                {
                    Singleton<GraphPanel>.Instance.EnemyHPGraph.AddPoint(m_elapsedTime, enemyInfo.MaxHP, 1);
                    Singleton<GraphPanel>.Instance.DrawGraphs();
                }

            }
        }

        /// <summary>
        /// A boss spawn starts the timer that Simulation checks; any other spawn clears the flag,
        /// which ends that check.
        /// </summary>
        void EnemySpawnedHandler(EnemyInfo enemyInfo)
        {
            if (enemyInfo.IsBoss)
            {
                //Case boss, start timer
                m_bossActive = true;
                m_bossElapsedTime = m_elapsedTime;
            }
            else
            {
                m_bossActive = false;
            }
        }

        void StageProgressHandler()
        {
            int currStage = Singleton<StageModel>.Instance.CurrentStage;
            if(currStage > m_currentStage)
            {
                m_currentStage = currStage;
                Singleton<GraphPanel>.Instance.StageGraph.AddPoint(m_elapsedTime, m_currentStage, 0);
                Singleton<GraphPanel>.Instance.DrawGraphs();
            }
        }

        void DPSUpdateHandler()
        {
            // The float DPS widens to double for both the label and the graph.
            float dps = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
            AlliesDPS.text = Utils.ShowDoubleInShortString(dps);
            Singleton<GraphPanel>.Instance.DPSAlliesGraph.AddPoint(m_elapsedTime, dps, 0);
            Singleton<GraphPanel>.Instance.DrawGraphs();

        }

        /// <summary>
        /// The graph plots PlayerInfo.CurrentDamage while the label shows GetTapDamage, which are
        /// two separate values.
        /// </summary>
        void PlayerStatsUpdateHandler()
        {

            Singleton<GraphPanel>.Instance.DMGPlayerGraph.AddPoint(m_elapsedTime, Singleton<PlayerModel>.Instance.PlayerInfo.CurrentDamage, 0);
            Singleton<GraphPanel>.Instance.DrawGraphs();
            PlayerDMG.text = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.GetTapDamage());
        }

        void GoldUpdatedHandler()
        {
            Singleton<GraphPanel>.Instance.GoldGraph.AddPoint(m_elapsedTime, Singleton<PlayerModel>.Instance.Gold, 0);
            Singleton<GraphPanel>.Instance.DrawGraphs();

        }

        /// <summary>
        /// Only passive bonuses get a label; the other lists only mark a bonus as known, and a
        /// bonus found in none of them is logged as an error. A bonus listed in several arrays,
        /// such as CritChance, passes each check.
        /// </summary>
        void SkillStateChangedHandler(SkillInfo skillInfo)
        {
            Debug.Log(skillInfo.BonusType + " HAS CHANGED BIATCH!!"+ skillInfo.GetMagnitude());
            bool found = false;
            

            // The index into PassiveBonuses also indexes PassiveBonus, so both arrays must keep
            // the same order and length.
            int index = Array.IndexOf(PassiveBonuses, skillInfo.BonusType);
            if(index > -1)
            {
                found = true;
                PassiveBonus[index].text = skillInfo.BonusType + " = " + skillInfo.GetMagnitude();
            }

            if (GizmoBonuses.Contains(skillInfo.BonusType))
            {
                found = true;
            }

            if (EquipmentBonuses.Contains(skillInfo.BonusType))
            {
                found = true;
            }

            if (ActiveSkillBonuses.Contains(skillInfo.BonusType))
            {
                found = true;
            }

            if (MegaPowerBonuses.Contains(skillInfo.BonusType))
            {
                found = true;
            }

            if (!found)
            {
                Debug.LogError("ATENCIÓN, SE HA COLADO UN SKILL QUE NO ESTÁ DANDO FEEDBACK");
                Debug.LogError("No se puede representar el bonus `" + skillInfo.BonusType);
            }
            return;
        }
    }
}
