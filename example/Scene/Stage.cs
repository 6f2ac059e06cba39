using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SOUND_VARIANTS = 3;
        private const int IMPORTANT_SFX_SOURCES = 3;
        private const float STAGE_SWITCH_SECONDS = 1f;

        // The SplashLoader's SoundSystem: the audio sources for important effects (coins, diamonds...) that its scene sets.
        private static void WireSoundSystem(Component soundSystem)
        {
            Set(soundSystem, "MaxImportantSFXSources", IMPORTANT_SFX_SOURCES);
        }

        private void WireStage()
        {
            Prefab(SceneObject("HeroesController"), "HeroPrefab", "Hero");
            Component enemies = SceneObject("EnemyController");
            foreach (string prefab in new[] { "EnemyPrefab", "BossPrefab", "PinhataPrefab" })
                Prefab(enemies, prefab, "Enemy");

            // The flying reward: what the player taps is its box collider.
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

            // The theme switch's curtain: each of its clips tells the controller when it has played.
            Animator curtain = SceneObject("StageSwitchController").gameObject.AddComponent<Animator>();
            foreach (string clip in new[] { "Enter", "Exit" })
                curtain.AddEvent(clip, STAGE_SWITCH_SECONDS, "AnimationCompleted");

            // The boss banner animates in and out; its texts, each with the key of its text (the big boss's or the boss's
            // title, and the line under it).
            Component banner = SceneObject("BossTextEvent");
            banner.gameObject.AddComponent<Animator>();
            foreach (string[] text in new[] { new[] { "BossText", "BOSS_BIG" }, new[] { "BossSubText", "BOSS_SUBTITLE" }, new[] { "MiniBossText", "BOSS" } })
                Set(Child(banner, text[0], "MeshText").GetComponent(GameType("MeshText")), "Localization", text[1]);

            // Hit texts: each pool's prefab carries its text component.
            Prefab(SceneObject("HitTextPooling"), "Prefab", "HitText");
            Prefab(SceneObject("HitCriticalTextPooling"), "Prefab", "HitCriticalText");
            Prefab(SceneObject("HitDropTextPooling"), "Prefab", "HitDropText");
            Prefab(SceneObject("HitSkillTextPooling"), "Prefab", "HitSkillText");

            // Drops: coins, diamonds and fragments, each with the sprite the game looks up.
            Component drops = SceneObject("DroppedItemsController");
            foreach (string coin in new[] { "CoinPrefab", "CoinUIPrefab" })
                ChildOf(Prefab(drops, coin, "DroppedCoin"), "CoinSprite", "SpriteRenderer");
            foreach (string diamond in new[] { "DiamondPrefab", "DiamondUIPrefab", "DiamondUIModalPrefab" })
                ChildOf(Prefab(drops, diamond, "DroppedDiamond"), "DiamondSprite", "SpriteRenderer");
            foreach (string fragment in new[] { "FragmentPrefab", "FragmentUIPrefab", "FragmentUIModalPrefab" })
                ChildOf(Prefab(drops, fragment, "DroppedFragment"), "FragmentSprite", "SpriteRenderer");

            // The number display's bench: two inputs to add up, the sum shown short and in full.
            Component bench = new GameObject("testDoubles").AddComponent(GameType("testDoubles"));
            foreach (string input in new[] { "ain", "bin" })
                Child(bench, input, "InputField");
            foreach (string output in new[] { "cout", "dout" })
                Child(bench, output, "Text");

            // Sounds: blank clips stand for the sound files where the game picks one of several.
            Component sounds = SceneObject("SoundModel");
            foreach (string clips in new[] { "Buttons", "Coins", "Hits", "MonsterDeaths", "BossDeaths", "ZappingHits" })
                Set(sounds, clips, Enumerable.Range(0, SOUND_VARIANTS).Select(i => new AudioClip { name = clips + i }).ToArray());
        }
    }
}
