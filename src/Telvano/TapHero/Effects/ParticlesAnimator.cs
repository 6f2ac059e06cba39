/*
 * Plays or stops particle systems by index. Each PlayParticles call also launches the optional
 * Projectile on behalf of the parent Hero cached in Awake.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class ParticlesAnimator : MonoBehaviour
    {
        public ParticleSystem[] m_particles;
        public Projectile Projectile;

        private Hero m_CurrentHero;
        void Awake()
        {
            m_CurrentHero = GetComponentInParent<Hero>();
        }
        public void PlayParticles(int i)
        {
            // A null slot skips the particles while the projectile still launches; an index
            // outside the array throws.
            if (m_particles[i] != null)
            {
                m_particles[i].Play();
            }
            if (Projectile != null)
            {
                Projectile.Launch(m_CurrentHero);
            }
        }
        public void StopParticles(int i)
        {
            m_particles[i].Stop();
        }
    }
}
