/*
 * Holds the steps of the rebirth sequence as separate public methods. They cover particle control,
 * the graduation sound, putting the player in the student costume without a weapon, the stage
 * switch, and restoring the player's equipment. Only StartShapeParticles calls another method, so
 * the order comes from whatever invokes them.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class RebirthController : MonoBehaviour
    {
        public ParticleSystem ParticlesExplosion;
        public ParticleSystem ResurrectionLight;

        public void ResetParticles()
        {
            ParticlesExplosion.Stop();
            ResurrectionLight.Stop();
        }

        public void StartShapeParticles()
        {
            ParticlesExplosion.Play();

            PlayGraduationClip();
        }

        public void PlayGraduationClip()
        {
            SoundModel.Instance.Play(SoundEnum.Graduation, false);
        }

        public void SetStudentCostume()
        {
            PlayerController.Instance.SetPlayerFullSCostume(EquipmentCostumeID.Student);
            PlayerController.Instance.RemoveWeapon();
        }

        public void PlayStageSwitchAnimation()
        {
            StageController.Instance.PlayStageSwitchAnimationForGraduation();
        }

        public void SetCurrentCostumeAfterGraduation()
        {
            PlayerController.Instance.SetPlayerCurrentEquipment();
            PlayerController.Instance.FinishRebirthAnimation();
            
        }

        public void StartResurrectionLight()
        {
            ResurrectionLight.Play();
        }
    }
}
