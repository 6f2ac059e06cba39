/*
 * Holds a stage's theme, boss name and its own copy of the spawnable enemy names, and resolves the
 * theme's display name through LocalizationModel using the key "THEME_" plus the ThemeID name.
 */
using System.Collections.Generic;

namespace Telvano.TapHero
{
  public class StageInfo
  {
    static int ENEMY_COUNT_IN_POOL_PER_LOOP = 7;
    public StageInfo(ThemeID themeID, string bossName, string[] spawnableEnemyNames)
    {
      ThemeID = themeID;
      BossName = bossName;
      // The list constructor copies the array, so later changes to the caller's array don't reach
      // SpawnableEnemyNames; a null array throws.
      SpawnableEnemyNames = new List<string>(spawnableEnemyNames);
    }

    public ThemeID ThemeID { get; private set; }

    public string LocalizedName
    {
      get { return Singleton<LocalizationModel>.Instance.GetLocalizedString("THEME_" + ThemeID.ToString()); }
    }

    public string BossName { get; private set; }

    public List<string> SpawnableEnemyNames { get; private set; }

    public List<string> GetEnemyNames(int stageNum)
    {
      int numSpawnableEnemyNames = SpawnableEnemyNames.Count;
      List<string> result = new List<string>();

      result.Add("Genaro_1");
      result.Add("Mauro_1");
      result.Add("Rigoberto_1");

      return result;
    }

    public string GetBossName(int stageNum)
    {
      return "A BIG BOSS";
    }
  }
}
