using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Evento de sonido con nombre: una corrutina que reproduce clips en AudioSources auxiliares de un bus.
    /// Internal.SoundSystemHelper lo lanza (Run), lo para (FadeOut / Halt) y lo busca por EventID.
    /// </summary>
    public abstract class SoundEvent
    {
        #region Public vars

        public SoundBus Bus;
        public string EventID;
        public float FadeDuration;
        public float InitVolume;
        public float Delay;
        public EasingType Easing;
        /// <summary>
        /// Multiplica el volumen de las AudioSources del evento.
        /// </summary>
        public float VolumeScalar = 1;

        #endregion

        #region Localvars

        /// <summary>
        /// AudioSources que el evento esta usando.
        /// </summary>
        private List<AudioSource> m_Sources = new List<AudioSource>();
        private bool m_Running;
        private bool m_Stopped;

        #endregion

        public SoundEvent(SoundBus bus, string eventId, float duration, float volume, float delay, EasingType easing)
        {
            Bus = bus;
            EventID = eventId;
            FadeDuration = duration;
            InitVolume = volume;
            Delay = delay;
            Easing = easing;
        }

        /// <summary>
        /// Lo que reproduce el evento.
        /// </summary>
        protected abstract IEnumerator PlayCoroutine();

        #region Control

        /// <summary>
        /// Corrutina que ejecuta el evento hasta su final o hasta que se pare.
        /// </summary>
        public IEnumerator Run()
        {
            m_Running = true;
            IEnumerator play = PlayCoroutine();
            while (!m_Stopped && play.MoveNext())
            {
                yield return play.Current;
            }
            m_Running = false;
        }

        /// <summary>
        /// El evento sigue en marcha o alguna de sus AudioSources suena.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                if (m_Running)
                    return true;

                for (int i = 0; i < m_Sources.Count; i++)
                {
                    if (m_Sources[i].isPlaying)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Para el evento bajando el volumen de sus AudioSources a 0 en duration segundos.
        /// </summary>
        public IEnumerator FadeOut(float duration)
        {
            m_Stopped = true;

            float[] startVolumes = new float[m_Sources.Count];
            for (int i = 0; i < m_Sources.Count; i++)
            {
                startVolumes[i] = m_Sources[i].volume;
            }

            float timeStartFade = Time.unscaledTime;
            float fadeDelta = 0;
            while (duration > 0 && fadeDelta < 1)
            {
                for (int i = 0; i < startVolumes.Length; i++)
                {
                    m_Sources[i].volume = RMath.EasedLerp(startVolumes[i], 0, fadeDelta, Easing);
                }
                yield return null;
                fadeDelta = (Time.unscaledTime - timeStartFade) / duration;
            }

            Halt();
        }

        /// <summary>
        /// Para el evento y sus AudioSources en el acto.
        /// </summary>
        public void Halt()
        {
            m_Stopped = true;
            for (int i = 0; i < m_Sources.Count; i++)
            {
                m_Sources[i].volume = 0;
                SoundSystem.Instance.StopAudioSource(m_Sources[i]);
            }
            m_Sources.Clear();
        }

        public void SetVolumeScalar(float volumeScalar)
        {
            for (int i = 0; i < m_Sources.Count; i++)
            {
                AudioSource source = m_Sources[i];
                if (source.isPlaying)
                {
                    source.volume = VolumeScalar > 0 ? source.volume / VolumeScalar * volumeScalar : InitVolume * volumeScalar;
                }
            }
            VolumeScalar = volumeScalar;
        }

        #endregion

        #region Helpers for the events

        /// <summary>
        /// Reproduce un clip en una AudioSource del evento.
        /// </summary>
        protected void PlayClip(AudioSource source, AudioClip clip, float volume, bool loop)
        {
            source.clip = clip;
            source.loop = loop;
            source.volume = volume * VolumeScalar;
            source.Play();

            if (!m_Sources.Contains(source))
            {
                m_Sources.Add(source);
            }
            SoundSystem.Instance.AddToPlayingMap(clip, source);
        }

        /// <summary>
        /// La AudioSource deja de ser del evento.
        /// </summary>
        protected void RemoveAudioSource(AudioSource source)
        {
            m_Sources.Remove(source);
        }

        /// <summary>
        /// Lleva el volumen de una AudioSource de from a to en FadeDuration segundos con el Easing del evento.
        /// </summary>
        protected IEnumerator Fade(AudioSource source, float from, float to)
        {
            float timeStartFade = Time.unscaledTime;
            float fadeDelta = 0;
            while (fadeDelta < 1 && !m_Stopped)
            {
                source.volume = RMath.EasedLerp(from, to, fadeDelta, Easing) * VolumeScalar;
                yield return null;
                fadeDelta = FadeDuration > 0 ? (Time.unscaledTime - timeStartFade) / FadeDuration : 1;
            }
            if (!m_Stopped)
            {
                source.volume = to * VolumeScalar;
            }
        }

        #endregion
    }
}
