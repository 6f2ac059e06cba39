namespace Telvano.TapHero
{
    /// <summary>
    /// Where a drop is shown: in the world, on the UI, or over the modal panels (each has its own prefab).
    /// </summary>
    public enum SortingLayer
    {
        WorldDrops,
        UIDrops,
        UIModalsDrops
    }
}
