using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio.Internal
{
    /// <summary>
    /// Ejecuta los eventos de sonido y los fundidos del SoundSystem.
    /// Guarda los eventos por EventID; sus corrutinas corren en el SoundSystem.
    /// </summary>
    public class SoundSystemHelper
    {
        private static SoundSystemHelper m_instance;

        public static SoundSystemHelper Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Eventos en marcha por EventID. Un evento que se para deja la lista al empezar su fade out.
        /// </summary>
        private Dictionary<string, SoundEvent> m_Events = new Dictionary<string, SoundEvent>();

        public SoundSystemHelper()
        {
            m_instance = this;
        }

        #region Sound events

        public void PlaySoundEventCrossLoop(SoundBus bus, string eventID, List<AudioClip> clips, float fadeDuration, float volume, float delay, EasingType easing)
        {
            PlayEvent(new SoundEventCrossLoop(bus, eventID, clips, fadeDuration, volume, delay, easing));
        }

        public void PlaySoundEventFadeIn(SoundBus bus, string eventID, AudioClip clip, bool loop, float fadeDuration, float volume, float delay, EasingType easing)
        {
            PlayEvent(new SoundEventFadeIn(bus, eventID, clip, loop, fadeDuration, volume, delay, easing));
        }

        public void PlaySoundEventFadeOutAtEnd(SoundBus bus, string eventID, AudioClip clip, float fadeDuration, float volume, float delay, EasingType easing)
        {
            PlayEvent(new SoundEventFadeOutAtEnd(bus, eventID, clip, fadeDuration, volume, delay, easing));
        }

        public void PlaySoundEventFadeIn_FadeOutAtEnd(SoundBus bus, string eventID, AudioClip clip, float fadeDuration, float volume, float delay, EasingType easing)
        {
            PlayEvent(new SoundEventFadeIn_FadeOutAtEnd(bus, eventID, clip, fadeDuration, volume, delay, easing));
        }

        public void PlaySoundEventIntroLoop(SoundBus bus, string eventID, AudioClip introClip, AudioClip loopClip, float duration, float volume, float loopVolume, float delay, EasingType easing)
        {
            PlayEvent(new SoundEventIntroLoop(bus, eventID, introClip, loopClip, duration, volume, loopVolume, delay, easing));
        }

        /// <summary>
        /// Lanza el evento. Si ya habia uno con el mismo EventID, lo corta.
        /// </summary>
        private void PlayEvent(SoundEvent soundEvent)
        {
            SoundEvent previous;
            if (m_Events.TryGetValue(soundEvent.EventID, out previous))
            {
                previous.Halt();
            }
            m_Events[soundEvent.EventID] = soundEvent;
            SoundSystem.Instance.StartCoroutine(soundEvent.Run());
        }

        public void StopSoundEvent(string eventID, float duration)
        {
            SoundEvent soundEvent;
            if (m_Events.TryGetValue(eventID, out soundEvent))
            {
                m_Events.Remove(eventID);
                SoundSystem.Instance.StartCoroutine(soundEvent.FadeOut(duration));
            }
        }

        public bool EventExists(string eventID)
        {
            return m_Events.ContainsKey(eventID);
        }

        public bool EventRunning(string eventID)
        {
            SoundEvent soundEvent;
            return m_Events.TryGetValue(eventID, out soundEvent) && soundEvent.IsRunning;
        }

        public void SetSoundEventVolumeScalar(string eventID, float volumeScalar)
        {
            SoundEvent soundEvent;
            if (m_Events.TryGetValue(eventID, out soundEvent))
            {
                soundEvent.SetVolumeScalar(volumeScalar);
            }
        }

        public void RemoveEvent(string eventID)
        {
            m_Events.Remove(eventID);
        }

        public void StopAll()
        {
            foreach (SoundEvent soundEvent in m_Events.Values)
            {
                soundEvent.Halt();
            }
            m_Events.Clear();
        }

        #endregion

        #region Audio sources

        public IEnumerator DelayedPlaySoundOneShot(AudioSource source, AudioClip clip, float delay, float volume)
        {
            yield return new WaitForSecondsRealtime(delay);
            source.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// Reproduce el clip de la AudioSource subiendo su volumen de 0 a fadeTarget.
        /// </summary>
        public void PlayFadeIn(AudioSource source, float fadeDuration, float fadeTarget, float delay, EasingType easing)
        {
            SoundSystem.Instance.StartCoroutine(PlayFadeInCoroutine(source, fadeDuration, fadeTarget, delay, easing));
        }

        /// <summary>
        /// Lleva el volumen de la AudioSource a targetVolume; a 0, la para.
        /// </summary>
        public void FadeAudioSource(AudioSource source, float fadeDuration, float targetVolume, float delay, EasingType easing)
        {
            SoundSystem.Instance.StartCoroutine(FadeAudioSourceCoroutine(source, fadeDuration, targetVolume, delay, easing));
        }

        private IEnumerator PlayFadeInCoroutine(AudioSource source, float fadeDuration, float fadeTarget, float delay, EasingType easing)
        {
            if (delay > 0)
            {
                yield return new WaitForSecondsRealtime(delay);
            }

            source.volume = 0;
            source.Play();
            SoundSystem.Instance.AddToPlayingMap(source.clip, source);

            yield return FadeVolume(source, 0, fadeTarget, fadeDuration, easing);
        }

        private IEnumerator FadeAudioSourceCoroutine(AudioSource source, float fadeDuration, float targetVolume, float delay, EasingType easing)
        {
            if (delay > 0)
            {
                yield return new WaitForSecondsRealtime(delay);
            }

            yield return FadeVolume(source, source.volume, targetVolume, fadeDuration, easing);

            if (targetVolume <= 0)
            {
                SoundSystem.Instance.StopAudioSource(source);
            }
        }

        private IEnumerator FadeVolume(AudioSource source, float from, float to, float duration, EasingType easing)
        {
            float timeStartFade = Time.unscaledTime;
            float fadeDelta = 0;
            while (fadeDelta < 1)
            {
                source.volume = RMath.EasedLerp(from, to, fadeDelta, easing);
                yield return null;
                fadeDelta = duration > 0 ? (Time.unscaledTime - timeStartFade) / duration : 1;
            }
            source.volume = to;
        }

        #endregion
    }
}
