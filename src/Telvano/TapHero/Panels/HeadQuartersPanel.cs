/*
 * Panel with no content of its own: initialization is the base Panel's, and both refresh hooks do
 * nothing.
 */
namespace Telvano.TapHero
{
    public class HeadQuartersPanel : Panel
    {
        public override void RefreshButtonPriceFactored()
        {
        }

        public void Initialize()
        {
            base.Initialize();
        }

        public override void RefreshButtonsAnimation()
        {
        }
    }
}
