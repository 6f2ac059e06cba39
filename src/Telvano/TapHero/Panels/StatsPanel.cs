/*
 * A Panel whose price and animation refresh overrides do nothing; Initialize only runs the base
 * initialization.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class StatsPanel : Panel
    {
        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
        }

        public void Initialize()
        {
            base.Initialize();
        }
    }
}
