using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SHOP_BUTTON_LINES = 4;
        private const int GEAR_IMPORTANT_SOUNDS = 3;

        // Gizmos, equipment, achievements, graduation and the shop.
        private void WireGear()
        {
            // The modals these jobs open (ModalPanelModel's prefab fields): the modals' wiring (Modals.cs) sets them all; each
            // is made here only if that hasn't.
            Component modals = SceneObject("ModalPanelModel");
            PrefabUnlessWired(modals, "GizmoPresentationModalPanelPrefab", "GizmoPresentationModalPanel");
            PrefabUnlessWired(modals, "AmuletModalPanelPrefab", "GizmosModalPanel");
            PrefabUnlessWired(modals, "EquipmentConfirmationPrefab", "AlertModalPanel");
            PrefabUnlessWired(modals, "ConfirmPurchasePanelPrefab", "ConfirmPurchaseModalPanel");
            PrefabUnlessWired(modals, "GraduationModalPanelPrefab", "GraduationModalPanel");
            PrefabUnlessWired(modals, "FragmentExplanationModalPanelPrefab", "FragmentExplanationModalPanel");
            PrefabUnlessWired(modals, "FundingPanelPrefab", "FundingModalPanel");
            PrefabUnlessWired(modals, "FailedModalPanelPrefab", "FailedModalPanel");
            if (GetField(modals, "SuccessIAPModalPanelPrefab") == null)
            {
                GameObject success = Prefab(modals, "SuccessIAPModalPanelPrefab", "SuccessIAPModalPanel");
                Prefab(success.GetComponent(GameType("SuccessIAPModalPanel")), "IAPDiamondsItemPrefab", "IAPItemUI");
            }

            // The sounds these jobs' buttons play are picked from SoundModel's clip lists (the sound's wiring may set them first).
            Component sounds = SceneObject("SoundModel");
            foreach (string list in new[] { "Buttons", "Coins", "Hits", "MonsterDeaths", "BossDeaths", "ZappingHits" })
                if (!(GetField(sounds, list) is AudioClip[] clips && clips.Length > 0))
                    Set(sounds, list, new[] { new AudioClip { name = list + "0" } });

            // Collected diamonds and fragments play "important" sounds: SplashLoader's SoundSystem needs the audio sources its
            // scene sets (the stage's wiring sets them as SplashLoader is built; made here only if that hasn't).
            Type soundSystemType = GameType("SoundSystem");
            Component soundSystem = UnityEngine.Object.FindObjectOfType(soundSystemType) as Component;
            if (soundSystem != null && (int)GetField(soundSystem, "MaxImportantSFXSources") == 0)
            {
                Set(soundSystem, "MaxImportantSFXSources", GEAR_IMPORTANT_SOUNDS);
                soundSystemType.GetMethod("InitImportantAudioSources", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(soundSystem, null);
            }

            // The drops these jobs give: an achievement's diamonds, graduation's and a conversion's fragments (the stage's
            // wiring may set them first).
            Component drops = SceneObject("DroppedItemsController");
            foreach (string prefab in new[] { "DiamondUIPrefab", "FragmentPrefab", "FragmentUIPrefab", "FragmentUIModalPrefab" })
                if (GetField(drops, prefab) == null)
                    ChildOf(Prefab(drops, prefab, prefab.StartsWith("Diamond") ? "DroppedDiamond" : "DroppedFragment"), "Sprite", "SpriteRenderer");

            // The main panels' tab buttons that these jobs reach (the achievements tab unlocks with the first achievement,
            // the gizmos tab with the first fragments). The menus' wiring may set them first.
            foreach (string button in new[] { "PlayerMainButton", "SkillsMainButton", "AchievementsMainButton" })
                ChildUnlessWired(SceneObject("PlayerMainPanel"), button, "Button", "ActivableButtons");
            foreach (string button in new[] { "EquipmentMainButton", "MegaPowersMainButton", "GizmosMainButton",
                "EquipmentHeadSubButton", "EquipmentSuitSubButton", "EquipmentWeaponSubButton", "EquipmentTrailSubButton" })
                ChildUnlessWired(SceneObject("ShopMainPanel"), button, "Button", "ActivableButtons");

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
            GameObject pack = (GameObject)GetField(shop, "ShopButtonPrefab");
            if (pack.GetComponent<Button>() == null)
                pack.AddComponent<Button>();
            // The shop's button on the menu bar (MenuController's), hidden while the shop is open.
            Component menu = SceneObject("MenuController");
            ChildUnlessWired(menu, "ShopButton", "Button");
            Set(shop, "ShopUIButton", ((Button)GetField(menu, "ShopButton")).gameObject);
        }

        private void PrefabUnlessWired(Component owner, string field, params string[] components)
        {
            if (GetField(owner, field) == null)
                Prefab(owner, field, components);
        }

        private void ChildUnlessWired(Component owner, string field, params string[] components)
        {
            if (GetField(owner, field) == null)
                Child(owner, field, components);
        }
    }
}
