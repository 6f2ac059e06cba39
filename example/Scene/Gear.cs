using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SHOP_BUTTON_LINES = 4;

        // The shop (the gizmos, equipment, achievements and graduation need only what the other areas wire).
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
        }
    }
}
