// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot): keeps the exposed parameters and the
// snapshot last transitioned to. The blank mixer stands for the game's mixer asset, whose groups and snapshots were made
// in the editor: a group or snapshot is made the first time it is looked up by name, and found by that name afterwards.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> m_groups = new Dictionary<string, AudioMixerGroup>();
        private readonly Dictionary<string, AudioMixerSnapshot> m_snapshots = new Dictionary<string, AudioMixerSnapshot>();

        /// <summary>The snapshot last transitioned to (stand-in: Unity keeps this inside the mixer).</summary>
        public AudioMixerSnapshot ActiveSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_parameters.TryGetValue(name, out value);
        }

        /// <summary>The groups whose name holds <paramref name="subPath"/> (the group of that name is made if missing).</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!m_groups.ContainsKey(subPath))
            {
                m_groups[subPath] = new AudioMixerGroup(this, subPath);
            }
            List<AudioMixerGroup> found = new List<AudioMixerGroup>();
            foreach (KeyValuePair<string, AudioMixerGroup> group in m_groups)
            {
                if (group.Key.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    found.Add(group.Value);
                }
            }
            return found.ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot snapshot;
            if (!m_snapshots.TryGetValue(name, out snapshot))
            {
                snapshot = new AudioMixerSnapshot(this, name);
                m_snapshots[name] = snapshot;
            }
            return snapshot;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer mixer, string groupName)
        {
            audioMixer = mixer;
            name = groupName;
        }

        public AudioMixer audioMixer { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer mixer, string snapshotName)
        {
            audioMixer = mixer;
            name = snapshotName;
        }

        public AudioMixer audioMixer { get; }

        /// <summary>Makes this the mixer's active snapshot (the fade is not heard, so it takes effect at once).</summary>
        public void TransitionTo(float timeToReach)
        {
            audioMixer.ActiveSnapshot = this;
        }
    }
}
