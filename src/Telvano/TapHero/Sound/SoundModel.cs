/*
 * Holds the audio clips set in the inspector and maps each SoundEnum value to a clip and a way of
 * playing it on SoundSystem. Play chooses the route. Music becomes a single looping fade-in event
 * whose ID is remembered. Most effects go to the Sfx or Amb bus, and pickups and special hits use
 * a pitch-rising path. GetClip supplies the clip, picking at random from arrays using sizes cached
 * in Awake. The instance is found lazily by the name of the scene object.
 */
using UnityEngine;
using Telvano.TelvanoCore.Audio;
using System;

namespace Telvano.TapHero
{
    public class SoundModel : MonoBehaviour
    {
        #region Reference Audio Clips

        public AudioClip[] Buttons; 
        public AudioClip[] Coins; 
        public AudioClip[] Hits; 
        public AudioClip[] MonsterDeaths; 
        public AudioClip[] BossDeaths; 
        public AudioClip PanelIn; 
        public AudioClip PanelOut; 
        public AudioClip UIError; 
        public AudioClip LevelMusic; 
        public AudioClip BossMusic; 
        public AudioClip NewTheme; 
        public AudioClip CollectDiamond; 
        public AudioClip CollectFragment; 
        public AudioClip Rebirth; 
        public AudioClip AllySpawn; 
        public AudioClip LevelUp; 
        public AudioClip ActiveSkill; 
        public AudioClip SuperPunch; 
        public AudioClip ZappingInvo; 
        public AudioClip[] ZappingHits; 
        public AudioClip CritBoxInvo; 
        public AudioClip CritBoxHit; 
        public AudioClip Instakill;
        public AudioClip FingerOfGodStart;
        public AudioClip FingerOfGodLoop;
        public AudioClip FingerOfGodEnd;
        public AudioClip DiamondSpawn;

        #endregion

        #region Localvars

        /// <summary>
        /// Array sizes cached in Awake and used as exclusive upper bounds for random picks; later
        /// changes to these arrays are not seen here.
        /// </summary>
        private int m_ButtonsCount;
        private int m_CoinsCount;
        private int m_HitsCount;
        private int m_MonsterDeathsCount;
        private int m_BossDeathsCount;

        [Header("Pitch Variation")]
        public float MaxWaitingSeconds = 1f;
        public float PitchVariation = 0.05f;
        public float MaxPitch = 1.5f;
        private float m_CurrentPitch = 1f;
        /// <summary>
        /// Shared by every pitch-varied sound, so a diamond right after a coin carries on the same
        /// rising pitch.
        /// </summary>
        private DateTime m_LastDropTime;

        /// <summary>
        /// Event ID of the music now playing, set to the enum name, such as "LevelMusic"; empty
        /// until music is first played.
        /// </summary>
        private string m_CurrentMusicSoundID = string.Empty;

        private static SoundModel m_instance;
        #endregion

        #region Get / Set

        /// <summary>
        /// Looks up a GameObject named "SoundModel" on first access and caches its component; this
        /// returns null if no such object exists.
        /// </summary>
        public static SoundModel Instance
        {
            get 
            {
                if(m_instance == null)
                {
                    GameObject go = GameObject.Find("SoundModel");
                    if (go != null) { 
                        m_instance = go.GetComponent<SoundModel>();
                    }
                }
                return m_instance;
            }        
        }
        #endregion


        #region Awake

        private void Awake()
        {
            // Must run before any random pick. An empty array caches 0, and the pick then reads
            // index 0 of an empty array, which throws.
            m_ButtonsCount = Buttons.Length;
            m_CoinsCount = Coins.Length;
            m_HitsCount = Hits.Length;
            m_MonsterDeathsCount = MonsterDeaths.Length;
            m_BossDeathsCount = BossDeaths.Length;
        }

        #endregion

        #region Getting Clips

        /// <summary>
        /// Based on the enum sent chooses an item from the array to play. 
        /// </summary>
        /// <param name="soundClip">Sound selector</param>
        /// <returns></returns>
        private AudioClip GetClip(SoundEnum soundClip)
        {
            // Random.Range with int bounds excludes the upper bound. With 3 button clips it
            // returns index 0, 1 or 2.
            if (soundClip == SoundEnum.Button)
                return Buttons[UnityEngine.Random.Range(0,m_ButtonsCount)];
            else if (soundClip == SoundEnum.Coin)
                return Coins[UnityEngine.Random.Range(0,m_CoinsCount)];
            else if(soundClip == SoundEnum.Hit)
                return Hits[UnityEngine.Random.Range(0,m_HitsCount)];
            else if(soundClip == SoundEnum.MonsterDeath)
                return MonsterDeaths[UnityEngine.Random.Range(0,m_MonsterDeathsCount)];
            else if(soundClip == SoundEnum.BossDeath)
                return BossDeaths[UnityEngine.Random.Range(0,m_BossDeathsCount)];
            
            //for other sounds there's only one option
            else if (soundClip == SoundEnum.PanelIn)
                return PanelIn;
            else if (soundClip == SoundEnum.PanelOut)
                return PanelOut;
            else if (soundClip == SoundEnum.UIError)
                return UIError;
            else if (soundClip == SoundEnum.LevelMusic)
                return LevelMusic;
            else if (soundClip == SoundEnum.BossMusic)
                return BossMusic;
            else if (soundClip == SoundEnum.NewTheme)
                return NewTheme;
            else if (soundClip == SoundEnum.CollectDiamond)
                return CollectDiamond;
            else if(soundClip == SoundEnum.CollectFragment)
                return CollectFragment;
            else if(soundClip == SoundEnum.Graduation)
                return Rebirth;
            else if(soundClip == SoundEnum.AllySpawn)
                return AllySpawn;
            else if(soundClip == SoundEnum.LevelUp)
                return LevelUp;
            else if(soundClip == SoundEnum.ActiveSkill)
                return ActiveSkill;
            else if(soundClip == SoundEnum.SuperPunch)
                return SuperPunch;
            else if(soundClip == SoundEnum.ZappingInvo)
                return ZappingInvo;
            else if(soundClip == SoundEnum.ZappingHit)
                return ZappingHits[UnityEngine.Random.Range(0,ZappingHits.Length)];
            else if(soundClip == SoundEnum.CritBoxInvo)
                return CritBoxInvo;
            else if(soundClip == SoundEnum.CritBoxHit)
                return CritBoxHit;
            else if(soundClip == SoundEnum.Instakill)
                return Instakill;
            else if(soundClip == SoundEnum.FingerOfGodStart)
                return FingerOfGodStart;
            else if(soundClip == SoundEnum.FingerOfGodLoop)
                return FingerOfGodLoop;
            else if(soundClip == SoundEnum.FingerOfGodEnd)
                return FingerOfGodEnd;
            else if(soundClip == SoundEnum.DiamondSpawn)
                return DiamondSpawn;
            
            else
            {
                // Any SoundEnum value not listed above logs a warning and returns no clip.
                Debug.LogWarning("TRYING TO PLAY A NON EXISTENT SOUND!!!!");
                return null;
            }

        }
        #endregion

        #region Sound Controls
        public void Play(SoundEnum sound, bool important = false)
        {
            switch (sound)
            {
                case SoundEnum.LevelMusic:
                case SoundEnum.BossMusic:
                { 
                    // Before the new track fades in over 1 s, any earlier track is faded out over
                    // 1 s, so only one music event runs at a time.
                    if(m_CurrentMusicSoundID != string.Empty)
                    {
                        SoundSystem.Instance.StopEventFadeOut(m_CurrentMusicSoundID, 1f);
                    }
                    // The event ID is the enum name, which is what StopSound(SoundEnum) and
                    // StopMusic later pass to stop it.
                    m_CurrentMusicSoundID = sound.ToString();
                    SoundSystem.Instance.SoundEvent_FadeIn(SoundBus.Music, m_CurrentMusicSoundID, GetClip(sound), true, 1f);
                    break;

                }
                case SoundEnum.Button:
                case SoundEnum.Hit: 
                case SoundEnum.MonsterDeath: 
                case SoundEnum.BossDeath:
                case SoundEnum.PanelIn:
                case SoundEnum.PanelOut: 
                case SoundEnum.UIError: 
                case SoundEnum.AllySpawn:
                case SoundEnum.LevelUp: 
                case SoundEnum.ActiveSkill: 
                case SoundEnum.ZappingInvo: 
                case SoundEnum.CritBoxInvo: 
                case SoundEnum.CritBoxHit:
                {
                    // Plain sound effects played once at normal pitch on the Sfx bus.
                    SoundSystem.Instance.PlaySound(SoundBus.Sfx, GetClip(sound));
                    break;
                }
                case SoundEnum.NewTheme: 
                case SoundEnum.Graduation: 
                { 
                    SoundSystem.Instance.PlaySound(SoundBus.Amb, GetClip(sound));
                    break;
                }
                case SoundEnum.Coin: 
                {
                    // Coins, the pickup and strike sounds below and fragments all share the same
                    // rising pitch sequence and play as important sounds.
                    PlaySoundPitchVariation(GetClip(sound), important: true);
                    break;
                }
                case SoundEnum.CollectDiamond:
                case SoundEnum.SuperPunch:
                case SoundEnum.Instakill:
                case SoundEnum.FingerOfGodStart:
                case SoundEnum.FingerOfGodEnd:
                case SoundEnum.DiamondSpawn:
                    {
                        PlaySoundPitchVariation(GetClip(sound), important: true);
                        break;
                    }
                case SoundEnum.CollectFragment: 
                {
                    PlaySoundPitchVariation(GetClip(sound), important: true);
                    break;
                }
                case SoundEnum.ZappingHit: 
                {
                    SoundSystem.Instance.PlayImportantSound(GetClip(sound));
                    break;
                }
                case SoundEnum.FingerOfGodLoop:
                {
                    // The loop runs as a named event, "FingerOfGodLoop", matching the enum name,
                    // so StopSound(SoundEnum.FingerOfGodLoop) fades it out.
                    SoundSystem.Instance.SoundEvent_FadeIn(SoundBus.Sfx, "FingerOfGodLoop", GetClip(sound), true, 0.25f);
                    break;
                }
            }
        }

        public void StopMusic()
        {
            // Fades out the remembered music event over 0.1 s, much faster than the 1 s crossfade
            // used when switching tracks.
            SoundSystem.Instance.StopEventFadeOut(m_CurrentMusicSoundID, 0.1f);
        }

        public void StopSound()
        {
            SoundSystem.Instance.StopAll();
        }

        public void StopSound(SoundEnum sound)
        {
            // Only stops sounds started as named events, that is the music tracks and the
            // FingerOfGodLoop loop; one-shot sounds have no event ID.
            SoundSystem.Instance.StopEventFadeOut(sound.ToString(), 0.25f);
        }

        public void ChangeMusicVolume(float newVolume)
        {
            SoundSystem.Instance.SetMusicVolume(newVolume);
        }

        public void ChangeSoundVolume(float newVolume)
        {
            SoundSystem.Instance.SetSoundVolume(newVolume);
        }

        private void PlaySoundPitchVariation(AudioClip audio, float volume = 1f, bool loop = false, bool important = false)
        {

            // The window is measured from the previous pitch-varied sound, not the first. On a
            // first call, m_LastDropTime still holds its default, which is far in the past, so the
            // pitch starts at 1. Three coins 0.3 s apart play at 1.00, 1.05 and 1.10.
            if(m_LastDropTime.AddSeconds(MaxWaitingSeconds) > DateTime.Now)
            {
                if(m_CurrentPitch < MaxPitch) 
                    m_CurrentPitch += PitchVariation;
            }
            else
                m_CurrentPitch = 1f;


            if(important)
                SoundSystem.Instance.PlayImportantSound(audio, false, volume, m_CurrentPitch);
            else
                SoundSystem.Instance.PlaySoundWithPitch(SoundBus.Sfx, audio, m_CurrentPitch, volume);
            
            
            // The time is stamped after playback is requested, and the next call compares against
            // it.
            m_LastDropTime = DateTime.Now;
        }

        #endregion
    }
}
