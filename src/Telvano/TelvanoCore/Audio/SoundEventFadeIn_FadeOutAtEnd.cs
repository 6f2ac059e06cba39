/*
 * Plays one clip on a free auxiliary source of the event's bus after a real-time delay. It eases
 * the volume up from zero, holds, then eases it back down so the fade-out ends with the clip.
 * Last, it stops the source and removes the event from the helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    public class SoundEventFadeIn_FadeOutAtEnd : SoundEvent
    {
        public AudioClip AudioClip;
        public SoundEventFadeIn_FadeOutAtEnd(SoundBus bus, string eventId, AudioClip clip, float duration, float volume, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            AudioClip = clip;
        }

        protected override IEnumerator PlayCoroutine()
        {
            yield return new WaitForSecondsRealtime(Delay);

            AudioSource playingSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
            if (playingSource != null)
            {
                // Started at zero so the fade-in loop below is the only thing raising the volume.
                PlayClip(playingSource, AudioClip, 0, false);
                float timeStartFade = Time.unscaledTime;
                float fadeDelta = 0;
                while (fadeDelta < 1)
                {
                    // Volume is written before fadeDelta is refreshed, so each frame applies the
                    // previous frame's progress.
                    playingSource.volume = RMath.EasedLerp(0, InitVolume, fadeDelta, Easing) * VolumeScalar;

                    fadeDelta = (Time.unscaledTime - timeStartFade) / FadeDuration;
                    yield return 1;
                }

                // Both fades are subtracted so the fade-out ends with the clip: a 10 s clip with a
                // 1 s fade waits 8 s.
                float waitTime = playingSource.clip.length - 2 * FadeDuration;
                yield return new WaitForSecondsRealtime(waitTime);

                timeStartFade = Time.unscaledTime;
                fadeDelta = 0;
                while (fadeDelta < 1)
                {
                    playingSource.volume = RMath.EasedLerp(InitVolume, 0, fadeDelta, Easing) * VolumeScalar;
                    
                    fadeDelta = (Time.unscaledTime - timeStartFade) / FadeDuration;
                    yield return 1;
                }
                // Forced to zero because the loop exits without writing the value for a fully
                // faded delta.
                playingSource.volume = 0;
                
                SoundSystem.Instance.StopAudioSource(playingSource);
                Internal.SoundSystemHelper.Instance.RemoveEvent(EventID);
            }

            yield return 1;
        }

    }
}
