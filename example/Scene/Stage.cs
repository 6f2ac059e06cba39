using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        private void WireStage()
        {
            Prefab(SceneObject("HeroesController"), "HeroPrefab", "Hero");
            Component enemies = SceneObject("EnemyController");
            foreach (string prefab in new[] { "EnemyPrefab", "BossPrefab", "PinhataPrefab" })
                Prefab(enemies, prefab, "Enemy");
            Prefab(SceneObject("FlyingRewardController"), "FlyingRewardPrefab", "BoxCollider");

            // The stage's backgrounds, one for each theme: each holds the allies' platforms on its left and right sides.
            Component stage = SceneObject("StageController");
            string[] themes = Enum.GetNames(m_game.GetType("Telvano.TapHero.ThemeID")).Where(n => n != "None").ToArray();
            GameObject[] backgrounds = new GameObject[themes.Length];
            for (int i = 0; i < themes.Length; i++)
            {
                backgrounds[i] = PlayerLoop.CreatePrefab("Background" + themes[i]);
                foreach (string side in new[] { "LeftSide", "RightSide" })
                {
                    GameObject platforms = ChildOf(backgrounds[i], side);
                    ChildOf(platforms, "Up");
                    ChildOf(platforms, "Down");
                }
            }
            Set(stage, "BackgroundInstances", backgrounds);
            ChildOf(Child(stage, "BackgroundArea"), "Background");
        }
    }
}
