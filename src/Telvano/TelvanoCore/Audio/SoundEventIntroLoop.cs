/*
 * Plays an intro clip once on a free auxiliary source, then starts a looping clip on another free
 * source of the same bus. The intro source is stopped, or, if it was reused for the loop, only the
 * intro clip's playing-map entry is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    public class SoundEventIntroLoop : SoundEvent
    {
        public AudioClip IntroClip;
        public AudioClip LoopClip;
        /// <summary>
        /// Volume for the loop clip, kept apart from InitVolume, which applies to the intro.
        /// </summary>
        float VolumenLoop = 1;
        public SoundEventIntroLoop(SoundBus bus, string eventId, AudioClip introClip, AudioClip loopClip, float duration, float volume, float loopVolume, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            IntroClip = introClip;
            LoopClip = loopClip;
            VolumenLoop = loopVolume;
        }

        protected override IEnumerator PlayCoroutine()
        {
            if (Delay > 0)
            {
                yield return new WaitForSecondsRealtime(Delay);
            }

            AudioSource playingSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
            if (playingSource != null)
            {
                // Introducimos el clip inicial sin loop
                PlayClip(playingSource, IntroClip, InitVolume, false);
                float waitTime = playingSource.clip.length;
                yield return new WaitForSecondsRealtime(waitTime);

                // Requested after the intro's length has elapsed, so the intro source may be free
                // again and be returned here.
                AudioSource loopSource = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
                if (loopSource != null)
                {
                    PlayClip(loopSource, LoopClip, this.VolumenLoop, true);
                    // Waits 0.33 s of real time after starting the loop before releasing the intro
                    // source.
                    yield return new WaitForSecondsRealtime(0.33f);
                }

                // A null loopSource also takes this branch.
                if (playingSource != loopSource)
                {
                    RemoveAudioSource(playingSource);
                    SoundSystem.Instance.StopAudioSource(playingSource);
                }
                else
                {
                    // This source now plays LoopClip, so stopping it would silence the loop; only
                    // the intro's map entry goes.
                    SoundSystem.Instance.RemoveClip(IntroClip);
                }
            }

            yield return 1;
        }


    }


}
