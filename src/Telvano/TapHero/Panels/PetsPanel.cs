namespace Telvano.TapHero
{
    /// <summary>
    /// The pets tab: it has no list of its own yet, like the HeadQuartersPanel.
    /// </summary>
    public class PetsPanel : Panel
    {
        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
        }
    }
}
