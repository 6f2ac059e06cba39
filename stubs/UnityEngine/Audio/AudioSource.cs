// Stand-in for UnityEngine.AudioSource: keeps what it is told to play; nothing is heard. A clip counts as playing
// from its start (after any delay) until its length has passed in unscaled game time, or forever when it loops.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_playing;
        private float m_startTime;
        private float m_oneShotsEndTime = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                if (now < m_oneShotsEndTime)
                {
                    return true;
                }
                if (!m_playing || clip == null)
                {
                    return false;
                }
                if (now < m_startTime)
                {
                    return true;
                }
                return loop || now < m_startTime + PlayedLength(clip);
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_startTime = Time.unscaledTime + delay;
        }

        /// <summary>Plays the clip over whatever plays, without changing <see cref="clip"/>.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            float end = Time.unscaledTime + PlayedLength(clip);
            if (end > m_oneShotsEndTime)
            {
                m_oneShotsEndTime = end;
            }
        }

        public void Stop()
        {
            m_playing = false;
            m_oneShotsEndTime = float.NegativeInfinity;
        }

        private float PlayedLength(AudioClip played)
        {
            float speed = Mathf.Abs(pitch);
            return speed > 0f ? played.length / speed : float.PositiveInfinity;
        }
    }
}
