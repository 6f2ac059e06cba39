using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// The enemy on screen (the component of the enemy prefabs).
    /// Attacks aim at its damage area.
    /// </summary>
    public class Enemy : MonoBehaviour
    {
        public GameObject DamageArea;
        public Animator Animator;

        public bool IsDying { get; private set; }

        public void Spawn()
        {
            IsDying = false;
            Animator.SetTrigger("Spawn");
        }

        /// <summary>
        /// Plays an animation. Unless forced, nothing interrupts the death animation.
        /// </summary>
        public void PlayAnimation(string animationName, bool force)
        {
            if (IsDying && !force)
            {
                return;
            }
            Animator.SetTrigger(animationName);
        }

        public void Die()
        {
            IsDying = true;
            Animator.SetTrigger("Death");
        }
    }
}
