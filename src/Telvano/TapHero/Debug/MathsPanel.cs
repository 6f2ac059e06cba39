/*
 * A debug panel that fills three text areas with live game numbers, each area switched on or off
 * by its own toggle. While the panel object is active, Update rebuilds the time estimates and the
 * power-up list every frame from the HeroesModel, PlayerModel, StageModel and PowerUpModel
 * singletons. The bonus and skill dump is rebuilt only when ShowBonuses runs, for example through
 * TogglesChanged. The time helpers divide the remaining enemy HP by the combined hero and player
 * DPS and add death-animation time. When both DPS values are zero they return float.MaxValue,
 * which the display shows as INFINITE.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace Telvano.TapHero
{
    public class MathsPanel : Panel
    {
        public Toggle ToggleEstimation;
        public Toggle ToggleMaths;
        public Toggle TogglePowerUps;
        public TextMeshProUGUI TextEstimations;
        public TextMeshProUGUI TextMaths;
        public TextMeshProUGUI TextPowerUps;

        /// <summary>
        /// Cached instance shared by every caller of Instance; Start sets it, and so does the lazy
        /// lookup below.
        /// </summary>
        private static MathsPanel s_instance;
        public static MathsPanel Instance
        {
            get
            {
                // GameObject.Find returns only active objects, so this lookup can succeed only
                // while the panel is shown; until then or Start, Instance may return null.
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("MathsPanel");
                    if (go != null)
                    {
                        s_instance = go.GetComponent<MathsPanel>();
                    }
                }

                return s_instance;
            }
        }

        void Start()
        {
            // Caches the instance before hiding the object, because once it is inactive
            // GameObject.Find can no longer locate it.
            s_instance = this;
            // The panel starts hidden; Unity calls Update only on active objects, so the per-frame
            // readouts run only while the panel is open.
            gameObject.SetActive(false);
        }

        public void Update()
        {
            // Estimates and power-up info are rebuilt every frame; the maths text is not touched
            // here and keeps its last snapshot.
            ShowTimeEstimation();
            ShowPowerUps();
        }

        public void TogglesChanged()
        {
            ShowBonuses();
        }

        /// <summary>
        /// Text written here lasts only until the next Update, which rewrites TextEstimations
        /// through ShowTimeEstimation.
        /// </summary>
        public void SetText(string text)
        {
            TextEstimations.text = text;
        }

        public void ShowBonuses()
        {
            // Joins the player bonus stats and the skill info with a dashed separator; the text is
            // a snapshot taken at the moment this runs.
            if (ToggleMaths.isOn)
            {
                TextMaths.text = "MATHS\n";
                TextMaths.text += Singleton<PlayerModel>.Instance.GetAllBonusStats();
                TextMaths.text += " \n-----------------------------------------------------------------";
                TextMaths.text += Singleton<SkillModel>.Instance.GetAllSkillInfo();
            }
            else
            {
                TextMaths.text = "MATHS DISABLED";
            }
        }

        private void ShowTimeEstimation()
        {
            if (ToggleEstimation.isOn)
            {
                TextEstimations.text = "TIME ESTIMATION\n";
                // The helpers return float.MaxValue as the sentinel for zero total DPS. Widening a
                // float to double is exact, so the equality test below still matches.
                double timeKill = TimeToKillCurrentEnemy();
                if (timeKill == float.MaxValue)
                {
                    TextEstimations.text += "\nTIME TO KILL CURRENT ENEMY = INFINITE";
                }
                else
                {
                    TextEstimations.text += "\nTIME TO KILL CURRENT ENEMY = " + Utils.ShowTimeSpan(System.TimeSpan.FromSeconds(timeKill), true);
                }

                double timeStage = TimeToFinishCurrentStage();
                if (timeStage == float.MaxValue)
                {
                    TextEstimations.text += "\nTIME TO FINISH CURRENT STAGE = INFINITE";
                }
                else
                {
                    TextEstimations.text += "\nTIME TO FINISH CURRENT STAGE = " + Utils.ShowTimeSpan(System.TimeSpan.FromSeconds(timeStage), true);
                }

                // Offsets 1 to 24 show the next 24 stages, each costed as a full stage at the
                // current DPS.
                for (int i = 1; i < 25; i++)
                {
                    timeStage = TimeToFinishCurrentStage(i);
                    if (timeStage == float.MaxValue)
                    {
                        TextEstimations.text += "\nTIME TO FINISH STAGE (+" + i + ") = INFINITE";
                    }
                    else
                    {
                        TextEstimations.text += "\nTIME TO FINISH STAGE (+" + i + ") = " + Utils.ShowTimeSpan(System.TimeSpan.FromSeconds(timeStage), true);
                    }
                }
            }
            else
            {
                TextEstimations.text = "TIME ESTIMATION DISABLED";
            }
        }

        private void ShowPowerUps()
        {
            if(TogglePowerUps.isOn)
            {
                // PerksPowerUpInfo is read through Count and Values, giving one line per entry
                // with power-up ID, skill ID, magnitude and active timer; reward power-ups are
                // only counted.
                string powerUpInfo = "TOTAL PERK POWERUPS: " + Singleton<PowerUpModel>.Instance.PerksPowerUpInfo.Count + "\n";
                foreach(var info in Singleton<PowerUpModel>.Instance.PerksPowerUpInfo.Values)
                {
                    powerUpInfo += " - ID:" + info.PowerUpID + " - SK:" + info.SkillID + " - M:" + info.Magnitude + " - T:" + info.ActiveTimer + "\n";
                }

                powerUpInfo += "TOTAL REWARD POWERUPS: " + Singleton<PowerUpModel>.Instance.RewardPowerUpInfo.Count + "\n";

                string skillsInUse = string.Empty;
                // Each skill gets a trailing space, so skills A and B give "A B ".
                foreach (var skill in Singleton<PlayerModel>.Instance.ActiveActiveSkills)
                {
                    skillsInUse += skill + " ";
                }
                powerUpInfo += "ACTIVESKILLS: " + skillsInUse + "\n";

                TextPowerUps.text = powerUpInfo;
            }
            else
            {
                TextPowerUps.text = "POWER UPS DISABLED";
            }
        }

        /// <summary>
        /// Example: current enemy at 1000 HP, hero DPS 150 and player DPS 50 give 1000 / 200 = 5 s
        /// plus MonsterDeathAnimationTime. With no current enemy the HP is 0 and the result is the
        /// death animation time alone.
        /// </summary>
        private float TimeToKillCurrentEnemy()
        {
            double heroesDPS = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
            double enemyHp = 0;
            if(Singleton<StageModel>.Instance.CurrentEnemy != null)
            {
                enemyHp = Singleton<StageModel>.Instance.CurrentEnemy.CurrentHP;
            }
            else
            {
                enemyHp = 0;
            }
            double timeToDeath = GameVarsModel.MonsterDeathAnimationTime;

            // Only when both DPS sources are zero is the division skipped; either one alone being
            // nonzero gives a finite time.
            if(heroesDPS == 0 && Singleton<PlayerModel>.Instance.DPSPlayer == 0)
            {
                return float.MaxValue;
            }
            double timeToKill = (enemyHp / (heroesDPS + Singleton<PlayerModel>.Instance.DPSPlayer)) + timeToDeath;
            return (float)timeToKill;
        }

        /// <summary>
        /// stageOffset 0 costs what is left of the stage being played; a positive offset costs a
        /// whole stage that many stages ahead, starting from scratch.
        /// </summary>
        private float TimeToFinishCurrentStage(int stageOffset = 0)
        {
            double heroesDPS = Singleton<HeroesModel>.Instance.CurrentAllHeroDPS;
            double timeToDeath = GameVarsModel.MonsterDeathAnimationTime;

            double restOfStageHP = 0;
            double timeStage = 0;
            //FOR CURRENT STAGE AND TIME
            if (stageOffset == 0)
            {
                if(Singleton<StageModel>.Instance.CurrentEnemy != null)
                {
                    restOfStageHP = Singleton<StageModel>.Instance.CurrentEnemy.CurrentHP;
                }
                // restOfEnemies counts the current enemy as well, so it is one more than the kills
                // so far.
                int restOfEnemies = (Singleton<StageModel>.Instance.KillsInWave + 1);
                //Si todavía faltan enemigos para el jefe...
                if (restOfEnemies < 11)
                {
                    // Adds base HP for each regular enemy after the current one, then the boss.
                    // Example: KillsInWave 3 gives restOfEnemies 4, the loop runs i = 4..9 and
                    // adds six base HPs, then boss HP, on top of the current enemy's HP. Once
                    // restOfEnemies reaches 11, only the current enemy's HP counts.
                    for (int i = restOfEnemies; i < 10; i++)
                    {
                        restOfStageHP += Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.CurrentStage);
                    }
                    restOfStageHP += Singleton<StageModel>.Instance.GetBossHP(Singleton<StageModel>.Instance.CurrentStage);
                }

                if (heroesDPS == 0 && Singleton<PlayerModel>.Instance.DPSPlayer == 0)
                {
                    return float.MaxValue;
                }
                // Adds one death-animation interval plus one for each of (11 - restOfEnemies); in
                // the example above that is 1 + 7 = 8 intervals.
                timeStage = (restOfStageHP / (heroesDPS + Singleton<PlayerModel>.Instance.DPSPlayer)) + timeToDeath + ((11 - restOfEnemies) * timeToDeath);
                return (float)timeStage;
            }
            //FOR NEXT STAGES
            else
            {
                // A future stage is costed as ten regular enemies at that stage's base HP plus its
                // boss.
                restOfStageHP = Singleton<StageModel>.Instance.GetStageBaseHP(Singleton<StageModel>.Instance.CurrentStage + stageOffset) * 10;
                restOfStageHP += Singleton<StageModel>.Instance.GetBossHP(Singleton<StageModel>.Instance.CurrentStage + stageOffset);

                if (heroesDPS == 0 && Singleton<PlayerModel>.Instance.DPSPlayer == 0)
                {
                    return float.MaxValue;
                }
                // Always adds 1 + 11 = 12 death-animation intervals, whatever the current
                // progress.
                timeStage = (restOfStageHP / (heroesDPS + Singleton<PlayerModel>.Instance.DPSPlayer)) + timeToDeath + (11 * timeToDeath);
                return (float)timeStage;
            }
        }

        /// <summary>
        /// Left empty, so these Panel hooks do nothing on this panel.
        /// </summary>
        public override void RefreshButtonPriceFactored()
        {

        }

        public override void RefreshButtonsAnimation()
        {

        }
    }
}
