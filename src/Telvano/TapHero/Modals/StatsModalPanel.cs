/*
 * Builds a scrolling list of statistics once InitPanel is called. SetItems reads the current
 * values from PlayerModel and AchievementsModel and formats each as a string. It then appends the
 * rows in a fixed order: a category header followed by its value rows, done twice. AddItem
 * instantiates a prefab under Content and fills its "Description" child with localized text and
 * its "Value" child with the string. Rows are appended, not reused, so each InitPanel call adds
 * another full set.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class StatsModalPanel : ModalPanel
    {
        public GameObject StatItemCategory;
        public GameObject StatItemValue;
        public Transform Content;
        public MeshText Stats;

        public void InitPanel()
        {
            SetItems();
        }

        private void SetItems()
        {
            string playerLevel = Singleton<PlayerModel>.Instance.PlayerInfo.PlayerLevel.ToString();
            // Chance is scaled to a whole percent: 0.127 becomes 12.7, which rounds to 13 and
            // shows as "13%".
            string criticalChance = Mathf.RoundToInt(Utils.DoubleToFloat(Singleton<PlayerModel>.Instance.PlayerInfo.CriticalChance) * 100f).ToString() + "%";
            // The cast truncates, so a multiplier of 2.9 shows as "2".
            string criticalHitMultiplier = ((int)Singleton<PlayerModel>.Instance.PlayerInfo.CriticalDamageMultiplier).ToString();
            string totalGoldMultiplier = Utils.DoubleToPercentageString(Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GoldAll));
            string timeSinceGraduation = Utils.ShowTimeSpan(Singleton<PlayerModel>.Instance.PlayTimeLastGraduation);

            // Gold amounts are multiplied by UIMultiplier before shortening. The gold and DPS lost
            // below are scaled the same way.
            string totalGold = Utils.ShowDoubleInShortString(AchievementsModel.GetGold() * GameVarsModel.UIMultiplier);
            string totalClics = Utils.ShowDoubleInShortString(AchievementsModel.GetHits());
            string enemyDeaths = Utils.ShowDoubleInShortString(AchievementsModel.GetKills());
            string bossDeaths = Utils.ShowDoubleInShortString(AchievementsModel.GetBossKills());
            string criticTotal = Utils.ShowDoubleInShortString(AchievementsModel.GetCriticalHits());
            string pinatas = Utils.ShowDoubleInShortString(AchievementsModel.GetPinatas());
            // Highest level and graduations are cast to int and shown as plain integers rather
            // than in short form.
            string maxStage = ((int)AchievementsModel.GetHighestLevel()).ToString();
            string totalGraduations = ((int)AchievementsModel.GetGraduations()).ToString();
            string goldLost = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.GoldLostToGraduation * GameVarsModel.UIMultiplier);
            string dpsLost = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.DpsLostToGraduation * GameVarsModel.UIMultiplier);
            string timePlaying = Utils.ShowTimeSpan(Singleton<PlayerModel>.Instance.PlayTime);
            string gizmos = AchievementsModel.GetGizmos().ToString();
            string rewards = AchievementsModel.GetRewards().ToString();

            // Header rows use StatItemCategory with an empty value. The order of these calls is
            // the order the rows appear in.
            AddItem(StatItemCategory, "STATS_CURRENT", string.Empty);
            AddItem(StatItemValue, "STATS_PLAYER_LEVEL", playerLevel);
            AddItem(StatItemValue, "STATS_CRITICAL_HIT_CHANCE", criticalChance);
            AddItem(StatItemValue, "STATS_CRITICAL_HIT_DMG_MULTIPLIER", criticalHitMultiplier);
            AddItem(StatItemValue, "STATS_TOTAL_GOLD_MULTIPLIER", totalGoldMultiplier);
            AddItem(StatItemValue, "STATS_TIME_SINCE_GRADUATION", timeSinceGraduation);

            AddItem(StatItemCategory, "STATS_CUMMULATIVE", string.Empty);
            AddItem(StatItemValue, "STATS_TOTAL_GOLD", totalGold);
            AddItem(StatItemValue, "STATS_TOTAL_CLICS", totalClics);
            AddItem(StatItemValue, "STATS_ENEMY_DEATHS", enemyDeaths);
            AddItem(StatItemValue, "STATS_BOSS_DEATHS", bossDeaths);
            AddItem(StatItemValue, "STATS_TOTAL_CRITICS", criticTotal);
            AddItem(StatItemValue, "STATS_PINATAS", pinatas);
            AddItem(StatItemValue, "STATS_MAX_STAGE", maxStage);
            AddItem(StatItemValue, "STATS_TOTAL_GRADUATIONS", totalGraduations);
            AddItem(StatItemValue, "STATS_GOLD_LOST", goldLost);
            AddItem(StatItemValue, "STATS_DPS_LOST", dpsLost);
            AddItem(StatItemValue, "STATS_TIME_PLAYING", timePlaying);
            AddItem(StatItemValue, "STATS_GIZMOS", gizmos);
            AddItem(StatItemValue, "STATS_REWARDS", rewards);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Stats);
        }

        private void AddItem(GameObject prefab, string description, string value)
        {
            // The prefab must have children named "Description" and "Value". Otherwise Find
            // returns null and the next line throws.
            GameObject item = Instantiate(prefab, Content);
            // The key is localized once, here. The panel does not subscribe to language changes,
            // so the rows keep the language they were built in.
            item.transform.Find("Description").GetComponent<MeshText>().Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(description);
            item.transform.Find("Value").GetComponent<MeshText>().Text = value;
        }

        public void ClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            Destroy();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

    }
}
