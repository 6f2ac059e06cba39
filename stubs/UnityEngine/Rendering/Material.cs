// Stand-in for UnityEngine Material, Shader and Sprite: assets that keep the values set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // Replaced, not changed in place, on each set: a copy made by Instantiate never shares its values with the original.
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            m_floats = new Dictionary<string, float>(m_floats) { [name] = value };
        }

        public float GetFloat(string name)
        {
            float value;
            return m_floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Vector4> s_globalVectors = new Dictionary<string, Vector4>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static void SetGlobalFloat(string name, float value)
        {
            s_globalFloats[name] = value;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            s_globalVectors[name] = value;
        }

        public static Vector4 GetGlobalVector(string name)
        {
            Vector4 value;
            return s_globalVectors.TryGetValue(name, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }
    }

    /// <summary>An image asset; the stand-in's sprites carry only their name.</summary>
    public class Sprite : Object
    {
    }
}
