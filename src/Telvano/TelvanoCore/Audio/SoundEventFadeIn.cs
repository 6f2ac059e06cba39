using System.Collections;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Reproduce un clip subiendo su volumen de 0 a InitVolume. Si no es loop, el evento acaba con el clip.
    /// </summary>
    public class SoundEventFadeIn : SoundEvent
    {
        public AudioClip AudioClip;
        public bool Loop;

        public SoundEventFadeIn(SoundBus bus, string eventId, AudioClip clip, bool loop, float duration, float volume, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            AudioClip = clip;
            Loop = loop;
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

            PlayClip(playingSource, AudioClip, 0, Loop);
            yield return Fade(playingSource, 0, InitVolume);

            if (!Loop)
            {
                yield return new WaitForSecondsRealtime(playingSource.clip.length - FadeDuration);

                RemoveAudioSource(playingSource);
                SoundSystem.Instance.StopAudioSource(playingSource);
                Internal.SoundSystemHelper.Instance.RemoveEvent(EventID);
            }
        }
    }
}
