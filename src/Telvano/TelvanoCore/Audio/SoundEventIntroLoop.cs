using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    public class SoundEventIntroLoop : SoundEvent
    {
        public AudioClip IntroClip;
        public AudioClip LoopClip;
        float VolumenLoop = 1;
        public SoundEventIntroLoop(SoundBus bus, string eventId, AudioClip introClip, AudioClip loopClip, float duration, float volume, float volume2, float delay, EasingType easing) : base(bus, eventId, duration, volume, delay, easing)
        {
            IntroClip = introClip;
            LoopClip = loopClip;
            VolumenLoop = volume2;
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

                AudioSource Source = SoundSystem.Instance.GetAuxAudioSourceBus(Bus);
                if (Source != null)
                {
                    PlayClip(Source, LoopClip, this.VolumenLoop, true);
                    yield return new WaitForSecondsRealtime(0.33f);
                }

                if (playingSource != Source)
                {
                    RemoveAudioSource(playingSource);
                    SoundSystem.Instance.StopAudioSource(playingSource);
                }
                else
                {
                    SoundSystem.Instance.RemoveClip(IntroClip);
                }
            }

            yield return 1;
        }


    }


}
