using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        // The list items the menus' panels instantiate: owner type, prefab field, the item's component.
        private static readonly string[,] s_listItems =
        {
            { "PlayerPanel", "PlayerScrollListItemPrefab", "PlayerListItem" },
            { "PlayerPanel", "RebirthListItemPrefab", "RebirthListItem" },
            { "PlayerPanel", "StatsListItemPrefab", "StatsItem" },
            { "SkillsPanel", "ActiveSkillListItemPrefab", "ActiveSkillListItem" },
            { "AlliesPanel", "HeroListItemPrefab", "HeroListItem" },
            { "AllyWeaponsPanel", "AllyWeaponListItemPrefab", "AllyWeaponListItem" },
            { "AchievementsPanel", "AchievementItemPrefab", "AchievementItem" },
            { "GizmosPanel", "AmuletListItemPrefab", "GizmoListItem" },
            { "GizmosPanel", "AmuletBuyButtonPrefab", "BuyAmuletItem" },
            { "PerksPanel", "PerkListItemPrefab", "PerkListItem" },
            { "PerksPanel", "RefreshSkillListItemPrefab", "RefreshSkillListItem" },
            { "ShopPanel", "ShopButtonPrefab", "ShopButton" },
        };

        private const int ACHIEVEMENT_STARS = 5;

        private void WirePanels()
        {
            for (int i = 0; i < s_listItems.GetLength(0); i++)
                Prefab(SceneObject(s_listItems[i, 0]), s_listItems[i, 1], s_listItems[i, 2]);

            // An ally's row shows the icons of its passive skills.
            GameObject heroRow = (GameObject)GetField(SceneObject("AlliesPanel"), "HeroListItemPrefab");
            Set(heroRow.GetComponent(GameType("HeroListItem")), "Skills", Enumerable.Range(0, SKILL_ICONS_PER_HERO).Select(i => ChildOf(heroRow, "Skill" + i, "Image")).ToArray());

            // An achievement's row: its five stars.
            GameObject achievementRow = (GameObject)GetField(SceneObject("AchievementsPanel"), "AchievementItemPrefab");
            Set(achievementRow.GetComponent(GameType("AchievementItem")), "Stars", Enumerable.Range(0, ACHIEVEMENT_STARS).Select(i => ChildOf(achievementRow, "Star" + i)).ToArray());

            // A diamond pack's button: the shop adds its click listener.
            ((GameObject)GetField(SceneObject("ShopPanel"), "ShopButtonPrefab")).AddComponent<Button>();
        }
    }
}
