// Stand-in for UnityEngine.ParticleSystem: keeps whether it plays; no particle is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Seconds of one cycle; a blank system has Unity's default of 5 s.</summary>
        private float m_duration = 5f;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Fast-forwards to time <paramref name="t"/> and leaves the system paused there, as Unity does.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            isPlaying = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public float duration
            {
                get { return m_system.m_duration; }
            }
        }
    }
}
