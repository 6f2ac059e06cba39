using System;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        private void WireMenus()
        {
            Component menu = SceneObject("MenuController");
            foreach (string button in new[] { "MainPlayerButton", "MainAlliesButton", "MainShopButton" })
                Child(menu, button, "Button", "ActivableButtons");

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
        }
    }
}
