/*
 * Plain holder for music volume, sound volume and quality index; SettingsModel creates and updates
 * it.
 */
namespace Telvano.TapHero
{
    public class SettingsInfo
    {
        public float MusicVolume;
        public float SoundVolume;
        public int Quality;

        public SettingsInfo(float musicVolume, float soundVolume, int quality)
        {
            MusicVolume = musicVolume;
            SoundVolume = soundVolume;
            Quality = quality;
        }

    }
}
