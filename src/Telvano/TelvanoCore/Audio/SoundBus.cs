namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Buses de audio. El nombre en mayusculas es el grupo del AudioMixer.
    /// </summary>
    public enum SoundBus
    {
        Amb,
        Music,
        Sfx,
        Voice
    }
}
