using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Telvano.Debugging;
using Telvano.TelvanoCore.Audio.Internal;

namespace Telvano.TelvanoCore.Audio
{
    /// <summary>
    /// Sistema de Audio.
    /// Contiene una lista de audio sources.
    /// </summary>
    public class SoundSystem : Singleton<SoundSystem>
    {
        /// <summary>
        /// Referencia al AudioMixer.
        /// </summary>
        [Tooltip("Referencia al AudioMixer.")]
        public AudioMixer AudioMixer;
        /// <summary>
        /// Numero de AudioSources auxiliares de AMB.
        /// </summary>
        [Tooltip("Numero de AudioSources auxiliares de AMB.")]
        public int MaxAmbSources = 2;
        /// <summary>
        /// Numero de AudioSources auxiliares de MUSIC.
        /// </summary>
        [Tooltip("Numero de AudioSources auxiliares de MUSIC.")]
        public int MaxMusicSources = 2;
        /// <summary>
        /// Numero de AudioSources auxiliares de SFX.
        /// </summary>
        [Tooltip("Numero de AudioSources auxiliares de SFX.")]
        public int MaxSFXSources = 5;
        /// <summary>
        /// Numero de AudioSources auxiliares de VOICE.
        /// </summary>
        [Tooltip("Numero de AudioSources auxiliares de VOICE.")]
        public int MaxVoiceSources = 1;
        /// <summary>
        /// Numero de AudioSources auxiliares importantes de SFX.
        /// </summary>
        [Tooltip("Numero de AudioSources auxiliares importantes de SFX.")]
        public int MaxImportantSFXSources;
        /// <summary>
        /// AudioSource principal de AMB.
        /// </summary>
        private AudioSource m_MainAmbSource;
        /// <summary>
        /// AudioSource principal de MUSIC.
        /// </summary>
        private AudioSource m_MainMusicSource;
        /// <summary>
        /// AudioSource principal de SFX.
        /// </summary>
        private AudioSource m_MainSFXSource;
        /// <summary>
        /// AudioSource principal de VOICE.
        /// </summary>
        private AudioSource m_MainVoiceSource;

        /// <summary>
        /// Lista de AudioSources auxiliares de AMB.
        /// </summary>
        private List<AudioSource> m_AuxAmbSources = new List<AudioSource>();
        /// <summary>
        /// Lista de AudioSources auxiliares de MUSIC.
        /// </summary>
        private List<AudioSource> m_AuxMusicSources = new List<AudioSource>();
        /// <summary>
        /// Lista de AudioSources auxiliares de SFX.
        /// </summary>
        private List<AudioSource> m_AuxSFXSources = new List<AudioSource>();
        /// <summary>
        /// Lista de AudioSources auxiliares de VOICE.
        /// </summary>
        private List<AudioSource> m_AuxVoiceSources = new List<AudioSource>();
        /// <summary>
        /// Diccionario de AudioSources importantes de SFX y última vez que se invoco
        /// </summary>
        private Dictionary<AudioSource, long> m_ImportantSources = new Dictionary<AudioSource, long>();
        /// <summary>
        /// Diccionario AudioClipPlaying=Lista de AudioSources que lo están reproduciendo/ejecutando
        /// </summary>
        private Dictionary<AudioClip, List<AudioSource>> m_PlayingSounds = new Dictionary<AudioClip, List<AudioSource>>();

        SoundSystemHelper soundSystemHelper;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);

            InitMainAudioSources();
            InitAuxAudioSources();
            InitImportantAudioSources();

            soundSystemHelper = new SoundSystemHelper();
        }

        /// <summary>
        /// Inicializa las AudioSources Principales del sistema.
        /// </summary>
        private void InitMainAudioSources()
        {
            m_MainAmbSource = AddAudioSourceComponent(SoundBus.Amb);
            m_MainMusicSource = AddAudioSourceComponent(SoundBus.Music);
            m_MainSFXSource = AddAudioSourceComponent(SoundBus.Sfx);
            m_MainVoiceSource = AddAudioSourceComponent(SoundBus.Voice);
        }
        /// <summary>
        /// Inicializa las AudioSources Auxiliares del sistema.
        /// </summary>
        private void InitAuxAudioSources()
        {
            AddAudioSourceComponent(MaxAmbSources, SoundBus.Amb, out m_AuxAmbSources);
            AddAudioSourceComponent(MaxMusicSources, SoundBus.Music, out m_AuxMusicSources);
            AddAudioSourceComponent(MaxSFXSources, SoundBus.Sfx, out m_AuxSFXSources);
            AddAudioSourceComponent(MaxVoiceSources, SoundBus.Voice, out m_AuxVoiceSources);
        }
        /// <summary>
        /// Inicializa las AudioSources Importantes del sistema, usada en SFX.
        /// </summary>
        private void InitImportantAudioSources()
        {
            for (int i = 0; i < MaxImportantSFXSources; i++)
            {
                m_ImportantSources.Add(AddAudioSourceComponent(SoundBus.Sfx), System.DateTime.MaxValue.Ticks);
            }
        }
        /// <summary>
        /// Inicializa una AudioSource y la añade como componente del SoundSystem a un audioBus especifico.
        /// </summary>
        /// <param name="bus">bus asignado</param>
        private AudioSource AddAudioSourceComponent(SoundBus bus)
        {
            Transform busTrans = transform.Find(bus.ToString());
            GameObject busGameObject = null;
            if (busTrans == null)
            {
                busGameObject = new GameObject(bus.ToString());
                busGameObject.transform.parent = gameObject.transform;
            }
            else
            {
                busGameObject = busTrans.gameObject;
            }

            AudioSource audioSource = busGameObject.AddComponent<AudioSource>();

            audioSource.outputAudioMixerGroup = GetAudioMixerBus(bus);

            return audioSource;
        }
        /// <summary>
        /// Inicializa una Lista de AudioSources auxiliares y las añade como componentes del SoundSystem a un audioBus especifico.
        /// </summary>
        /// <param name="amount">numero de audio sources</param>
        /// <param name="bus">bus asignado</param>
        /// <param name="saveList">lista almacenada de las siguientes audio sources</param>
        private void AddAudioSourceComponent(int amount, SoundBus bus, out List<AudioSource> saveList)
        {
            saveList = new List<AudioSource>();
            for (int i = 0; i < amount; i++)
            {
                saveList.Add(AddAudioSourceComponent(bus));
            }
        }

        private void OnDestroy()
        {
            SoundSystem.Instance.StopAll(); 
        }

        public void SoundEvent_CrossFadeLoop(SoundBus bus, string eventID, List<AudioClip> clips, float fadeDuration = 1, float volume = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            if (clips == null || clips.Count < 2)
            {
                Debugger.LogError(LogContext.SOUND, eventID + "NO SE REPRODUCIRA. Son necesarios al menos 2 clips.");
                return;
            }

            soundSystemHelper.PlaySoundEventCrossLoop(bus, eventID, clips, fadeDuration, volume, delay, easing);
        }

        public void SoundEvent_FadeIn(SoundBus bus, string eventID, AudioClip clip, bool loop = false, float fadeDuration = 1, float volume = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, eventID + "NO SE REPRODUCIRA. Clip nulo.");
                return;
            }

            soundSystemHelper.PlaySoundEventFadeIn(bus, eventID, clip, loop, fadeDuration, volume, delay, easing);
        }
        public void SoundEvent_FadeOut(SoundBus bus, string eventID, AudioClip clip, float fadeDuration = 1, float volume = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, eventID + "NO SE REPRODUCIRA. Clip nulo.");
                return;
            }

            soundSystemHelper.PlaySoundEventFadeOutAtEnd(bus, eventID, clip, fadeDuration, volume, delay, easing);
        }
        public void SoundEvent_FadeInFadeOut(SoundBus bus, string eventID, AudioClip clip, float fadeDuration = 1, float volume = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, eventID + "NO SE REPRODUCIRA. Clip nulo.");
                return;
            }

            soundSystemHelper.PlaySoundEventFadeIn_FadeOutAtEnd(bus, eventID, clip, fadeDuration, volume, delay, easing);
        }
        public void SoundEvent_IntroLoop(SoundBus bus, string eventID, AudioClip introClip, AudioClip loopClip, float volume = 1, float loopVolume = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            if (introClip == null || loopClip == null)
            {
                Debugger.LogError(LogContext.SOUND, eventID + "NO SE REPRODUCIRA.  Clip nulo.");
                return;
            }

            soundSystemHelper.PlaySoundEventIntroLoop(bus, eventID, introClip, loopClip, 1,volume,loopVolume, delay, easing);
        }
        public void StopEventFadeOut(string eventID, float duration = 1)
        {
            soundSystemHelper.StopSoundEvent(eventID, duration);
        }

        public bool SoundEventExists(string eventID)
        {
            return (soundSystemHelper != null && soundSystemHelper.EventExists(eventID));
        }

        public bool SoundEventRunning(string eventID)
        {
            return (soundSystemHelper != null && soundSystemHelper.EventRunning(eventID));
        }

        public void SetSoundEventVolumeScalar(string eventID, float volumeScalar)
        {
            if(soundSystemHelper != null)
                soundSystemHelper.SetSoundEventVolumeScalar(eventID, volumeScalar);
        }

        /// <summary>
        /// Reproduce un clip de audio al bus principal con la opcion de poner un delay y volumen.
        /// </summary>
        /// <param name="bus">Bus de audio al que se quiere acceder</param>
        /// <param name="clip">Clip de audio que se quiere reproducir</param>
        /// <param name="volumen">Volumen al que se quiere reproducir el clip</param>
        /// <param name="delay">Número que indica el delay al que se quiere reproducir el clip</param>
        private void PlayMainSound(SoundBus bus, AudioClip clip, float volumen, float delay)
        {
            AudioSource source = GetMainAudioSourceBus(bus);
            if (delay > 0)
                StartCoroutine(soundSystemHelper.DelayedPlaySoundOneShot(source, clip, delay, volumen));
            else
                source.PlayOneShot(clip, volumen);
        }

        /// <summary>
        /// Reproduce un clip de audio al bus auxiliar con la opción de poner un delay, volumen.
        /// </summary>
        /// <param name="bus">Bus de audio al que se quiere acceder</param>
        /// <param name="clip">Clip de audio que se quiere reproducir</param>
        /// <param name="volumen">Volumen al que se quiere reproducir el clip</param>
        /// <param name="loop">Booleano que indica si el audio se quiere reproducir en bucle o no</param>
        /// <param name="delay">Número que indica el delay al que se quiere reproducir el clip</param>
        private void PlayAuxSound(SoundBus bus, AudioClip clip, bool loop, float volumen, float delay)
        {
            AudioSource source = GetAuxAudioSourceBus(bus);

            if (source != null)
            {
                source.loop = loop;
                source.clip = clip;
                source.volume = volumen;
                if (delay > 0)
                {
                    source.PlayDelayed(delay);

                }
                else
                {
                    source.Play();
                }
                AddToPlayingMap(clip, source);
            }
        }

        public void PlaySound(SoundBus bus, AudioClip clip, bool loop = false, float volumen = 1, float delay = 0)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, "PlaySound " + bus + " NO SE REPRODUCIRA. El Clip nulo.");
                return;
            }

            if (loop)
            {
                Debugger.Log(LogContext.SOUND, "PlaySound AUX " + bus + " " + clip.name);
                PlayAuxSound(bus, clip, loop, volumen, delay);
            }
            else
            {
                Debugger.Log(LogContext.SOUND, "PlaySound MAIN " + bus + " " + clip.name);
                PlayMainSound(bus, clip, volumen, delay);
            }
        }

        /// <summary>
        /// Reproduce un sonido importante
        /// </summary>
        public void PlayImportantSound(AudioClip clip, bool loop = false, float volumen = 1, float pitch = 1, float delay = 0)
        {
            AudioSource source = GetImportantAudioSource();

            if (source != null)
            {
                source.pitch = pitch;
                source.loop = loop;
                source.clip = clip;
                source.volume = volumen;

                if (delay > 0)
                {
                    source.PlayDelayed(delay);

                }
                else
                {
                    source.Play();
                }

                m_ImportantSources[source] = System.DateTime.Now.Ticks;
                AddToPlayingMap(clip, source);
            }
            else
            {
                Debug.LogError("[SOUND SYSTEM ERROR]: Important Audio es null");
            }
        }

        /// <summary>
        /// Reproduce un clip aumentando su volumen en el tiempo
        /// </summary>
        public void PlaySoundFadeIn(SoundBus bus, AudioClip clip, float fadeDuration = 1, float fadeTarget = 1, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            AudioSource source = GetAuxAudioSourceBus(bus);

            if (source != null)
            {
                source.clip = clip;
                source.loop = false;

                soundSystemHelper.PlayFadeIn(source, fadeDuration, fadeTarget, delay, easing);
            }
        }

        /// <summary>
        /// Hace fade de un clip de audio
        /// </summary>
        public void FadeClip(AudioClip clip, float fadeDuration, float targetVolume = 0, float delay = 0, EasingType easing = EasingType.SinIn)
        {
            List<AudioSource> sources = new List<AudioSource>();
            if (m_PlayingSounds.ContainsKey(clip))
            {
                sources = m_PlayingSounds[clip];
            }

            for (int i = 0; i < sources.Count; i++)
            {
                if (sources[i].clip == clip)
                    soundSystemHelper.FadeAudioSource(sources[i], fadeDuration, targetVolume, delay, easing);
            }
        }



        /// <summary>
        /// Reproduce un clip de audio en un bus con un pitch aleatorio y parándose en cuanto termina el clip
        /// </summary>
        /// <param name="bus">Bus de audio al que se quiere acceder</param>
        /// <param name="clip">Clip de audio que se quiere reproducir</param>
        /// <param name="pitchMin">Pitch mínimo al que se quiere reproducir el clip</param>
        /// <param name="pitchMax">Pitch máximo al que se quiere reproducir el clip</param>
        /// <param name="volumen">Volumen al que se quiere reproducir el clip</param>
        /// <param name="delay">Número que indica el delay al que se quiere reproducir el clip</param>
        public void PlaySoundRandomPitch(SoundBus bus, AudioClip clip, float pitchMin = 0.5f, float pitchMax = 1, float volumen = 1, float delay = 0)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, "PlaySoundRandomPitch " + bus + " NO SE REPRODUCIRA. El Clip nulo.");
                return;
            }
            StartCoroutine(RestorePitch(bus, clip, pitchMin, pitchMax, volumen, delay));
        }

        /// <summary>
        /// Reproduce un clip con un pitch especificado y para de reproducir en cuanto se acaba el clip.
        /// </summary>
        /// <param name="bus">Bus de audio</param>
        /// <param name="clip">Clip de audio</param>
        /// <param name="pitch">Pitch al que se reproduce el clip</param>
        /// <param name="volumen">Volumen al que se reproduce el clip</param>
        /// <param name="delay">Delay de la reproducción del clip</param>
        public void PlaySoundWithPitch(SoundBus bus, AudioClip clip, float pitch, float volumen = 1, float delay = 0)
        {
            if (clip == null)
            {
                Debugger.LogError(LogContext.SOUND, "PlaySoundRandomPitch " + bus + " NO SE REPRODUCIRA. El Clip nulo.");
                return;
            }
            StartCoroutine(RestorePitch(bus, clip, pitch, volumen, delay));
        }
        private IEnumerator RestorePitch(SoundBus bus, AudioClip clip, float pitch, float volumen = 1, float delay = 0)
        {
            if (delay > 0)
            {
                yield return new WaitForSecondsRealtime(delay);
            }

            AudioSource audioSource = GetAuxAudioSourceBus(bus);
            if (audioSource != null)
            {
                audioSource.pitch = pitch;
                audioSource.clip = clip;
                audioSource.volume = volumen;
                audioSource.loop = false;
                audioSource.Play();
                yield return new WaitForSecondsRealtime(audioSource.clip.length / audioSource.pitch);
                audioSource.pitch = 1;
                audioSource.Stop();
            }
            else
            {
                yield return 1;
            }
        }
        private IEnumerator RestorePitch(SoundBus bus, AudioClip clip, float pitchMin = 0.5f, float pitchMax = 1, float volumen = 1, float delay = 0)
        {
            if (delay > 0)
            {
                yield return new WaitForSecondsRealtime(delay);
            }

            AudioSource audioSource = GetAuxAudioSourceBus(bus);
            if (audioSource != null)
            {
                audioSource.pitch = Random.Range(pitchMin, pitchMax);
                audioSource.clip = clip;
                audioSource.volume = volumen;
                audioSource.loop = false;
                audioSource.Play();
                yield return new WaitForSecondsRealtime(audioSource.clip.length / audioSource.pitch);
                audioSource.pitch = 1;
                audioSource.Stop();
            }
            else
            {
                yield return 1;
            }
        }

        /// <summary>
        /// Modifica el volumen general del audio de la musica del mezclador.
        /// </summary>
        /// <param name="amount">Nuevo volumen de la musica</param>
        public void SetMusicVolume(float amount)
        {
            AudioMixer.SetFloat("MusicVol", LinearToDecibel(amount));
        }
        /// <summary>
        /// Modifica el volumen general del audio del sonido del mezclador
        /// </summary>
        /// <param name="amount">Nuevo volumen del sonido</param>
        public void SetSoundVolume(float amount)
        {
            AudioMixer.SetFloat("SoundVol", LinearToDecibel(amount));
        }

        /// <summary>
        /// Devuelve un AudioMixerSnapshot con el nombre que se ha pasado por parámetro
        /// </summary>
        /// <param name="name">Nombre del snapshot que selecciona</param>
        public AudioMixerSnapshot GetSnapshot(string name)
        {
            return AudioMixer.FindSnapshot(name);
        }

        /// <summary>
        /// Realiza la transición de los valores del mixer a los valores del snapshot que pasa por parametros
        /// </summary>
        /// <param name="snapshot">Nombre del snapshot que se quiere transicionar</param>
        /// <param name="fadeTime">Tiempo que dura la transición</param>
        public void PlaySnapshot(AudioMixerSnapshot snapshot, float fadeTime)
        {
            snapshot.TransitionTo(fadeTime);
        }

        public void StopAudioSource(AudioSource audioSource)
        {
            audioSource.Stop();
            List<AudioSource> sources;
            if (m_PlayingSounds.TryGetValue(audioSource.clip, out sources))
                sources.Remove(audioSource);
        }

        public void RemoveClip(AudioClip clip)
        {
            m_PlayingSounds.Remove(clip);
        }

        public void AddToPlayingMap(AudioClip clip, AudioSource source)
        {
            if (m_PlayingSounds.ContainsKey(clip))
            {
                if (!m_PlayingSounds[clip].Contains(source))
                {
                    m_PlayingSounds[clip].Add(source);
                }
            }
            else
            {
                List<AudioSource> sources = new List<AudioSource> { source };
                m_PlayingSounds.Add(clip, sources);
            }
        }

        /// <summary>
        /// Devuelve la primera audio source libre de la lista o null si no hay ninguna libre.
        /// </summary>
        private AudioSource GetFreeAudioSource(List<AudioSource> audioSourceList, bool showError = true)
        {
            bool found = false;
            AudioSource source = null;

            for (int i = 0; i < audioSourceList.Count && !found; i++)
            {
                if (!audioSourceList[i].isPlaying)
                {
                    source = audioSourceList[i];
                    found = true;
                }
            }

            if (!found)
            {
                if (showError)
                {
                    Debugger.LogError(LogContext.SOUND, "[SYSTEM AUDIO]: not enough audio sources");
                }
            }
            return source;
        }

        private AudioSource GetImportantAudioSourceByAvailability()
        {
            bool found = false;
            AudioSource source = null;

            foreach (KeyValuePair<AudioSource, long> element in m_ImportantSources)
            {
                if (!found)
                {
                    if (!element.Key.isPlaying)
                    {
                        source = element.Key;
                        found = true;
                    }
                }
            }
            return source;
        }

        private AudioSource GetImportantAudioSourceByTime()
        {
            AudioSource source = null;
            long lastTime = System.DateTime.MinValue.Ticks;

            foreach (KeyValuePair<AudioSource, long> element in m_ImportantSources)
            {
                if (element.Value < lastTime || source == null)
                {
                    source = element.Key;
                    lastTime = element.Value;
                }
            }

            if (source != null)
                StopAudioSource(source);
            return source;
        }


        /// <summary>
        /// Obtiene uno de los buses de audio del mezclador
        /// </summary>
        /// <param name="bus">Bus de audio que se quiere obtener</param>
        public AudioMixerGroup GetAudioMixerBus(SoundBus bus)
        {
            AudioMixerGroup[] groups = AudioMixer.FindMatchingGroups( bus.ToString().ToUpper() );
            return (groups == null || groups.Length == 0) ? null : groups[0];
        }

        /// <summary>
        /// Obtiene un hueco libre de las audio sources auxiliares de un bus determinado.
        /// </summary>
        public AudioSource GetAuxAudioSourceBus(SoundBus bus)
        {
            AudioSource source = null;

            switch (bus)
            {
                case SoundBus.Voice:
                    source = GetFreeAudioSource(m_AuxVoiceSources);
                    break;
                case SoundBus.Amb:
                    source = GetFreeAudioSource(m_AuxAmbSources);
                    break;
                case SoundBus.Sfx:
                    source = GetFreeAudioSource(m_AuxSFXSources);
                    break;
                case SoundBus.Music:
                    source = GetFreeAudioSource(m_AuxMusicSources);
                    break;
            }

            return source;
        }

        /// <summary>
        /// Obtiene un hueco libre de las audio sources importantes.
        /// </summary>
        private AudioSource GetImportantAudioSource()
        {
            AudioSource source = GetImportantAudioSourceByAvailability();
            if (source == null)
            {
                source = GetImportantAudioSourceByTime();
            }

            return source;
        }
        /// <summary>
        /// Obtiene la principal audio source de un determinado bus
        /// </summary>
        /// <param name="bus">Bus de audio</param>
        private AudioSource GetMainAudioSourceBus(SoundBus bus)
        {
            AudioSource source = null;

            switch (bus)
            {
                case SoundBus.Voice:
                    source = m_MainVoiceSource;
                    break;
                case SoundBus.Amb:
                    source = m_MainAmbSource;
                    break;
                case SoundBus.Sfx:
                    source = m_MainSFXSource;
                    break;
                case SoundBus.Music:
                    source = m_MainMusicSource;
                    break;
            }

            return source;
        }

        /// <summary>
        /// Devuelve un sonido de una lista random
        /// </summary>
        /// <param name="clips">Lista de clips</param>
        /// <param name="current">Último tocado</param>
        public AudioClip GetRandomClip(List<AudioClip> clips, AudioClip current = null)
        {
            if (clips.Count < 2)
            {
                Debug.LogError("[SYSTEM AUDIO]: clips size is less than 2 and can't be randomed");
                return clips[0];
            }

            int attempts = 0;
            AudioClip clip;
            do
            {
                clip = clips[Random.Range(0, clips.Count)];
                attempts++;

            } while (clip == current && attempts < 100);

            return clip;
        }
        

        public void StopMainAudioSource(SoundBus bus)
        {
            GetMainAudioSourceBus(bus).Stop();
        }

        /// <summary>
        /// Transforma un valor lineal de volumen a DB.
        /// </summary>
        /// <param name="linear">volumen lineal</param>
        public float LinearToDecibel(float linear)
        {
            float dB;

            if (linear != 0)
                dB = 20.0f * Mathf.Log10(linear);
            else
                dB = -144.0f;

            return dB;
        }
        /// <summary>
        /// Transforma un valor DB a volumen lineal.
        /// </summary>
        /// <param name="dB">DB</param>
        public float DecibelToLinear(float dB)
        {
            return Mathf.Pow(10.0f, dB / 20.0f);
        }

        public void StopAll()
        {
            StopAllCoroutines();
            soundSystemHelper.StopAll();

            m_MainAmbSource.Stop();
            m_MainMusicSource.Stop();
            m_MainSFXSource.Stop();
            m_MainVoiceSource.Stop();

            for (int i = 0; i < m_AuxAmbSources.Count; i++)
            {
                m_AuxAmbSources[i].Stop();
            }
            for (int i = 0; i < m_AuxMusicSources.Count; i++)
            {
                m_AuxMusicSources[i].Stop();
            }
            for (int i = 0; i < m_AuxSFXSources.Count; i++)
            {
                m_AuxSFXSources[i].Stop();
            }
            for (int i = 0; i < m_AuxVoiceSources.Count; i++)
            {
                m_AuxVoiceSources[i].Stop();
            }
            if (m_ImportantSources != null)
            {
                List<AudioSource> sources = new List<AudioSource>();
                foreach (AudioSource source in m_ImportantSources.Keys)
                {
                    source.Stop();
                    sources.Add(source);
                }
                foreach (AudioSource source in sources)
                {
                    m_ImportantSources[source] = System.DateTime.MaxValue.Ticks;
                }
            }

            m_PlayingSounds.Clear();
        }
    }
}
