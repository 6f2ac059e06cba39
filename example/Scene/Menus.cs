using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        // Each main (dockable) panel and its tab buttons, which the panels light up and lock with ActivableButtons.
        private static readonly string[][] s_mainPanelTabs =
        {
            new[] { "PlayerMainPanel", "PlayerMainButton", "SkillsMainButton", "AchievementsMainButton" },
            new[] { "AlliesMainPanel", "AlliesMainButton", "WeaponsMainButton", "HeadQuartersMainButton", "MathsMainButton", "DebugMainButton" },
            new[] { "ShopMainPanel", "EquipmentMainButton", "MegaPowersMainButton", "GizmosMainButton",
                "EquipmentHeadSubButton", "EquipmentSuitSubButton", "EquipmentWeaponSubButton", "EquipmentTrailSubButton" },
        };

        // The sub panels each main panel docks on its Background (the dock shows one at a time).
        private static readonly string[][] s_dockedPanels =
        {
            new[] { "PlayerMainPanel", "PlayerPanel", "SkillsPanel", "AchievementsPanel" },
            new[] { "AlliesMainPanel", "AlliesPanel", "AllyWeaponsPanel", "HeadQuartersPanel", "MathsPanel", "DebugPanel" },
            new[] { "ShopMainPanel", "EquipmentPanelHead", "EquipmentPanelSuit", "EquipmentPanelWeapon", "EquipmentPanelTrail", "PerksPanel", "GizmosPanel" },
        };

        private static readonly string[][] s_configTitles =
        {
            new[] { "Title", "SETTINGS" }, new[] { "Music", "MUSIC" }, new[] { "Sound", "SOUND" },
            new[] { "Quality", "QUALITY" }, new[] { "Language", "LANGUAGE" }, new[] { "Ranking", "RANKING" },
        };

        private void WireMenus()
        {
            Component menu = SceneObject("MenuController");
            foreach (string button in new[] { "MainPlayerButton", "MainAlliesButton", "MainShopButton" })
                Child(menu, button, "Button", "ActivableButtons");

            // The profile popup (PlayerStats) starts with the scene, as the docked panels behind do (it listens for the game's
            // load), and is hidden until the profile toggle on the menu bar opens it.
            GameObject profile = SceneObject("PlayerStats").gameObject;
            ChildOf(menu.gameObject, "ProfileToggle", "Toggle").GetComponent<Toggle>().onValueChanged.AddListener(profile.SetActive);

            // The tabs of the three main panels.
            foreach (string[] panel in s_mainPanelTabs)
            {
                Component owner = SceneObject(panel[0]);
                for (int i = 1; i < panel.Length; i++)
                    Child(owner, panel[i], "Button", "ActivableButtons");
            }

            // The allies' weapons the scene lists: one for each ally, named after its id.
            Type weaponType = m_game.GetType("Telvano.TapHero.AllyWeaponsInfo");
            Type weaponID = m_game.GetType("Telvano.TapHero.AllyWeaponID");
            Type heroID = m_game.GetType("Telvano.TapHero.HeroID");
            Array ids = Enum.GetValues(weaponID);
            Array weapons = Array.CreateInstance(weaponType, ids.Length);
            for (int i = 0; i < ids.Length; i++)
                weapons.SetValue(Activator.CreateInstance(weaponType, ids.GetValue(i), Enum.ToObject(heroID, i + 1), ids.GetValue(i).ToString(), false), i);
            Set(SceneObject("AllyWeaponsModel"), "Weapons", weapons);

            // The settings panel's titles, each with the key of its text.
            Component config = SceneObject("ConfigPanel");
            foreach (string[] title in s_configTitles)
                Set(Child(config, title[0], "MeshText").GetComponent(GameType("MeshText")), "Localization", title[1]);
            // The quality slider's three steps: low (0), medium (1) and high (2).
            Child(config, "QualitySlider", "Slider").GetComponent<Slider>().maxValue = 2f;

            // Finger of God: the touch follower, the lightning (its sprite's height scales it to the enemy) and the hit.
            Component holding = SceneObject("HoldingController");
            Prefab(holding, "FollowTouchPrefab");
            ChildOf(Prefab(holding, "LightningAttackPrefab"), "Lightning", "SpriteRenderer");
            Prefab(holding, "HitLighningPrefab");

            // One equipment panel for each group the menus list.
            Component instances = SceneObject("MenuInstances");
            Type groupType = m_game.GetType("Telvano.TapHero.EquipmentGroupID");
            Component first = SceneObject("EquipmentPanel");
            foreach (string group in new[] { "Head", "Suit", "Weapon", "Trail" })
            {
                Component panel = group == "Head" ? first : new GameObject().AddComponent(first.GetType());
                panel.gameObject.name = "EquipmentPanel" + group;
                if (panel != first)
                    m_built.Add(panel);
                Set(panel, "EquipmentGroupID", Enum.Parse(groupType, group));
                Set(instances, "EquipmentPanel" + group, panel);
                Prefab(panel, "EquipmentListItemPrefab", "EquipmentListItem");
            }

            // Each main panel shows its first docked panel; the tabs switch to the others, which lie behind it. Those start
            // with the scene (the game needs their Awake and Start before it loads: AchievementsPanel listens for the saved
            // achievements, EquipmentPanel makes its list) and are hidden once started, as the screen has them.
            List<GameObject> behind = new List<GameObject> { profile };
            foreach (string[] dock in s_dockedPanels)
            {
                Transform background = Child(SceneObject(dock[0]), "Background").transform;
                for (int i = 1; i < dock.Length; i++)
                {
                    // No longer a root object, so MenuInstances (the one that refers to it) is given it here.
                    Component panel = m_built.First(c => c.gameObject.name == dock[i]);
                    panel.transform.SetParent(background, false);
                    if (i > 1)
                        behind.Add(panel.gameObject);
                    foreach (FieldInfo f in instances.GetType().GetFields())
                        if (f.FieldType.IsInstanceOfType(panel) && f.GetValue(instances) == null)
                            f.SetValue(instances, panel);
                }
            }
            Action hideBehind = null;
            hideBehind = () =>
            {
                PlayerLoop.FrameUpdate -= hideBehind;
                behind.ForEach(go => go.SetActive(false));
            };
            PlayerLoop.FrameUpdate += hideBehind;
        }
    }
}
