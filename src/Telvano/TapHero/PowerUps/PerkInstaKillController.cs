/*
 * Runs the insta-kill piston effect. RollerAppeared stores the piston's resting height, hides the
 * base and drives the piston down to local y -7.4 over 0.14 seconds, dealing the damage only when
 * that tween completes. RollerDissapear tweens the piston back to the stored height, so
 * RollerAppeared must run first. It then hides the piston and restores the base, and DestroyRoller
 * removes the whole object.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class PerkInstaKillController : MonoBehaviour
    {
        public Animator Animator;

        public GameObject Piston;
        public GameObject PistonBase;

        private float m_pistonY;

        public void RollerAppeared()
        {
            Animator.SetTrigger("LaunchPiston");
            m_pistonY = Piston.transform.localPosition.y;
            PistonBase.SetActive(false);
            LeanTween.moveLocalY(Piston, -7.4f, 0.14f)
               .setEaseInOutQuad()
               .setOnComplete(() =>
               {
                   PlayerController.Instance.DoInstaKillDamage();
                   Animator.SetTrigger("BaseRollerHit");
               });
        }

        public void RollerDissapear()
        {
            LeanTween.moveLocalY(Piston, m_pistonY, 0.14f)
               .setEaseInOutQuad()
               .setOnComplete(() =>
               {
                   Piston.SetActive(false);
                   PistonBase.SetActive(true);
                   Animator.SetTrigger("ExitRoller");
               });
        }

        public void DestroyRoller()
        {
            Destroy(gameObject);
        }

        public void PlaySpawnedSound()
        {
            SoundModel.Instance.Play(SoundEnum.Instakill, false);
        }
    }
}
