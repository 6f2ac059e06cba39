using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SHOP_BUTTON_LINES = 4;

        // The shop and graduation (the gizmos, equipment and achievements need only what the other areas wire).
        private void WireGear()
        {
            // The shop's scroll view: the lines its diamond packs and offers are laid out on, found by path.
            Component shop = SceneObject("ShopPanel");
            GameObject content = ChildOf(ChildOf(ChildOf(shop.gameObject, "Scroll View", "ScrollRect"), "Viewport"), "Content");
            for (int i = 0; i < SHOP_BUTTON_LINES; i++)
            {
                GameObject line = ChildOf(content, "ButtonsLine" + i, "LayoutElement");
                if (i < 2)
                    Set(shop, "ButtonsLine" + i, line.GetComponent<LayoutElement>());
            }

            // The shop's button on the menu bar (MenuController's), hidden while the shop is open.
            Set(shop, "ShopUIButton", Child(SceneObject("MenuController"), "ShopButton", "Button"));

            // The graduation row's labels, each with the key of its text.
            Component graduation = ((GameObject)GetField(SceneObject("PlayerPanel"), "RebirthListItemPrefab")).GetComponent(GameType("RebirthListItem"));
            foreach (string[] label in new[] { new[] { "RebirthTitle", "GRADUATION" }, new[] { "RebirthDescription", "GRADUATION_DESCRIPTION" }, new[] { "ButtonText", "GRADUATE" } })
                Set(GetField(graduation, label[0]), "Localization", label[1]);

            // The graduation modal's weapons and starting stage areas (which it hides) hold their label and value.
            Component modal = ((GameObject)GetField(SceneObject("ModalPanelModel"), "GraduationModalPanelPrefab")).GetComponent(GameType("GraduationModalPanel"));
            foreach (string area in new[] { "Weapons", "StartingStage" })
                foreach (string text in new[] { area + "Label", area })
                    ((Component)GetField(modal, text)).transform.SetParent(((GameObject)GetField(modal, area + "Area")).transform, false);
        }
    }
}
