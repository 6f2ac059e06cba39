namespace Telvano.TapHero
{
    /// <summary>
    /// Sonidos del juego. SoundModel elige el clip de cada uno.
    /// </summary>
    public enum SoundEnum
    {
        Button,
        Coin,
        Hit,
        MonsterDeath,
        BossDeath,
        PanelIn,
        PanelOut,
        UIError,
        LevelMusic,
        BossMusic,
        NewTheme,
        CollectDiamond,
        CollectFragment,
        Graduation,
        AllySpawn,
        LevelUp,
        ActiveSkill,
        SuperPunch,
        ZappingInvo,
        ZappingHit,
        CritBoxInvo,
        CritBoxHit,
        Instakill,
        FingerOfGodStart,
        FingerOfGodLoop,
        FingerOfGodEnd,
        DiamondSpawn
    }
}
