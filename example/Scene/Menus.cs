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
        }
    }
}
