using System;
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
        }
    }
}
