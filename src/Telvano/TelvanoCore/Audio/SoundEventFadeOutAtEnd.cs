using System.Collections;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Reproduce un clip a InitVolume y baja su volumen a 0 en los ultimos FadeDuration segundos.
    /// </summary>
    public class SoundEventFadeOutAtEnd : SoundEvent
    {
        public AudioClip AudioClip;

        public SoundEventFadeOutAtEnd(SoundBus bus, string eventId, AudioClip clip, float duration, float volume, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            AudioClip = clip;
        }

        protected override IEnumerator PlayCoroutine()
        {
            if (Delay > 0)
            {
                yield return new WaitForSecondsRealtime(Delay);
            }

            AudioSource playingSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
            if (playingSource == null)
            {
                Internal.SoundSystemHelper.Instance.RemoveEvent(EventID);
                yield break;
            }

            PlayClip(playingSource, AudioClip, InitVolume, false);
            yield return new WaitForSecondsRealtime(playingSource.clip.length - FadeDuration);

            yield return Fade(playingSource, InitVolume, 0);

            RemoveAudioSource(playingSource);
            SoundSystem.Instance.StopAudioSource(playingSource);
            Internal.SoundSystemHelper.Instance.RemoveEvent(EventID);
        }
    }
}
