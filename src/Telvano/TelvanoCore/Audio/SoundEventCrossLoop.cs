using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Reproduce sin fin clips al azar de una lista, fundiendo cada uno con el siguiente en FadeDuration segundos.
    /// </summary>
    public class SoundEventCrossLoop : SoundEvent
    {
        public List<AudioClip> Clips;

        public SoundEventCrossLoop(SoundBus bus, string eventId, List<AudioClip> clips, float duration, float volume, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            Clips = clips;
        }

        protected override IEnumerator PlayCoroutine()
        {
            if (Delay > 0)
            {
                yield return new WaitForSecondsRealtime(Delay);
            }

            AudioSource currentSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
            if (currentSource == null)
            {
                Internal.SoundSystemHelper.Instance.RemoveEvent(EventID);
                yield break;
            }

            AudioClip clip = SoundSystem.Instance.GetRandomClip(Clips);
            PlayClip(currentSource, clip, InitVolume, false);

            while (true)
            {
                yield return new WaitForSecondsRealtime(clip.length - FadeDuration);

                clip = SoundSystem.Instance.GetRandomClip(Clips, clip);
                AudioSource nextSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
                if (nextSource == null)
                {
                    // Sin AudioSource libre: el siguiente clip entra en la misma, sin fundido.
                    PlayClip(currentSource, clip, InitVolume, false);
                    yield return null;
                    continue;
                }

                PlayClip(nextSource, clip, 0, false);

                float timeStartFade = Time.unscaledTime;
                float fadeDelta = 0;
                while (fadeDelta < 1)
                {
                    currentSource.volume = RMath.EasedLerp(InitVolume, 0, fadeDelta, Easing) * VolumeScalar;
                    nextSource.volume = RMath.EasedLerp(0, InitVolume, fadeDelta, Easing) * VolumeScalar;
                    yield return null;
                    fadeDelta = FadeDuration > 0 ? (Time.unscaledTime - timeStartFade) / FadeDuration : 1;
                }
                nextSource.volume = InitVolume * VolumeScalar;

                RemoveAudioSource(currentSource);
                SoundSystem.Instance.StopAudioSource(currentSource);
                currentSource = nextSource;
            }
        }
    }
}
