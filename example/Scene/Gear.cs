using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SHOP_BUTTON_LINES = 4;

        // Gizmos, equipment, achievements, graduation and the shop.
        private void WireGear()
        {
            // The modals these jobs open (ModalPanelModel's prefab fields). The "modals" helper wires all of them in
            // Modals.cs; these are set here too so that the jobs work before that lands.
            Component modals = SceneObject("ModalPanelModel");
            Prefab(modals, "GizmoPresentationModalPanelPrefab", "GizmoPresentationModalPanel");
            Prefab(modals, "AmuletModalPanelPrefab", "GizmosModalPanel");
            Prefab(modals, "EquipmentConfirmationPrefab", "AlertModalPanel");
            Prefab(modals, "ConfirmPurchasePanelPrefab", "ConfirmPurchaseModalPanel");
            Prefab(modals, "GraduationModalPanelPrefab", "GraduationModalPanel");
            Prefab(modals, "FundingPanelPrefab", "FundingModalPanel");
            Prefab(modals, "FailedModalPanelPrefab", "FailedModalPanel");
            GameObject success = Prefab(modals, "SuccessIAPModalPanelPrefab", "SuccessIAPModalPanel");
            Prefab(success.GetComponent(GameType("SuccessIAPModalPanel")), "IAPDiamondsItemPrefab", "IAPItemUI");

            // The sounds these jobs' buttons play are picked from SoundModel's clip lists (the sound's wiring may set them first).
            Component sounds = SceneObject("SoundModel");
            foreach (string list in new[] { "Buttons", "Coins", "Hits", "MonsterDeaths", "BossDeaths", "ZappingHits" })
                if (!(GetField(sounds, list) is AudioClip[] clips && clips.Length > 0))
                    Set(sounds, list, new[] { new AudioClip { name = list + "0" } });

            // The main panels' tab buttons that these jobs reach (the achievements tab unlocks with the first achievement,
            // the gizmos tab with the first fragments). The menus' wiring may set them first.
            foreach (string button in new[] { "PlayerMainButton", "SkillsMainButton", "AchievementsMainButton" })
                ChildIfUnset(SceneObject("PlayerMainPanel"), button, "Button", "ActivableButtons");
            foreach (string button in new[] { "EquipmentMainButton", "MegaPowersMainButton", "GizmosMainButton" })
                ChildIfUnset(SceneObject("ShopMainPanel"), button, "Button", "ActivableButtons");

            // The shop's scroll view: the lines its diamond packs and offers are laid out on, found by path.
            Component shop = SceneObject("ShopPanel");
            GameObject content = ChildOf(ChildOf(ChildOf(shop.gameObject, "Scroll View", "ScrollRect"), "Viewport"), "Content");
            for (int i = 0; i < SHOP_BUTTON_LINES; i++)
            {
                GameObject line = ChildOf(content, "ButtonsLine" + i, "LayoutElement");
                if (i < 2)
                    Set(shop, "ButtonsLine" + i, line.GetComponent<LayoutElement>());
            }
            // A diamond pack's button: the shop adds its click listener.
            ((GameObject)GetField(shop, "ShopButtonPrefab")).AddComponent<Button>();
            // The shop's button on the menu bar, hidden while the shop is open; its click opens the shop.
            GameObject shopButton = Child(SceneObject("MenuController"), "ShopButton", "Button");
            Set(shop, "ShopUIButton", shopButton);
        }
    
        private void ChildIfUnset(Component owner, string field, params string[] components)
        {
            if (GetField(owner, field) == null)
                Child(owner, field, components);
        }
    }
}
