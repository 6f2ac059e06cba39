/*
 * Keeps the current SettingsInfo and pushes each change to the engine: quality goes to Unity's
 * QualitySettings and volumes go to SoundModel. The defaults are volumes of 1 and quality index 2.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class SettingsModel : Singleton<SettingsModel>
    {
        public SettingsInfo Info;

        private void Awake()
        {
            m_instance = this;
            InitializeSettingsInfo();
        }

        public void InitializeSettingsInfo()
        {
            Info = new SettingsInfo(1, 1, 2);
        }

        public bool IsLowQuality()
        {
            return Info.Quality == 0;
        }

        public void SetHighQuality()
        {
            SetQuality(2);
        }

        public void SetMediumQuality()
        {
            SetQuality(1);
        }

        public void SetLowQuality()
        {
            SetQuality(0);
        }

        public void SetQuality(int quality)
        {
            Info.Quality = quality;
            ApplyQualitySettings();
        }

        public void SetMusicVolume(float amount)
        {
            Info.MusicVolume = amount;
            SoundModel.Instance.ChangeMusicVolume(amount);
        }

        public void SetSoundVolume(float amount)
        {
            Info.SoundVolume = amount;
            SoundModel.Instance.ChangeSoundVolume(amount);
        }

        public void ApplyQualitySettings()
        {
            // The index must be within the project's quality levels; 0 is the value IsLowQuality
            // treats as low.
            QualitySettings.SetQualityLevel(Info.Quality);
        }

        /// <summary>
        /// Applies loaded values through the setters so the engine and sound system update too, not
        /// just the stored fields.
        /// </summary>
        public void SetModel(TapHeroPlayfabDataModel.PlayfabSettingsModel model)
        {
            SetQuality(model.Quality);
            SetMusicVolume(model.MusicVolume);
            SetSoundVolume(model.SoundVolume);
        }

    }
}
