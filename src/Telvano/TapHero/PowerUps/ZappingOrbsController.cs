/*
 * Drives two orbs that zap the enemy on timers while the skill is active. Awake hides both orbs
 * and attaches a hidden laser under each orb's Orb child. InitializeAttack brings the right orb in
 * at once and the left one after a random delay of up to one second. DoConstantDamage advances
 * both timers by the frame time, so it needs calling every frame; each orb that passes its
 * interval flashes its laser for 0.12 seconds, plays the hit sound and animation, and deals one
 * damage hit. FinishAttack sends the orbs out in the same staggered way and hides each one 0.25
 * seconds after its exit trigger.
 */
using System;
using UnityEngine;

namespace Telvano.TapHero
{
    public class ZappingOrbsController : Singleton<ZappingOrbsController>
    {
        public GameObject LeftOrb_02_AutoTapSkill;
        public GameObject RightOrb_02_AutoTapSkill;

        private Transform m_leftOrb;
        private Transform m_rightOrb;

        private Animator m_leftOrbAnim;
        private Animator m_rightOrbAnim;

        private float m_attackLeftDeltaTime;
        private float m_attackRightDeltaTime;


        public GameObject LaserAttackPrefab;


        private GameObject m_LaserLeftAttack;
        private GameObject m_LaserRightAttack;
        private float m_LaserHeight;

        private void Awake()
        {
            m_instance = this;
            LeftOrb_02_AutoTapSkill.SetActive(false);
            RightOrb_02_AutoTapSkill.SetActive(false);

            m_leftOrbAnim = LeftOrb_02_AutoTapSkill.GetComponent<Animator>();
            m_rightOrbAnim = RightOrb_02_AutoTapSkill.GetComponent<Animator>();

            m_leftOrb = LeftOrb_02_AutoTapSkill.transform.Find("Orb");
            // Find returns null when there is no child named Orb, and the laser below is then
            // created without a parent.
            m_rightOrb = RightOrb_02_AutoTapSkill.transform.Find("Orb");

            m_LaserLeftAttack = Instantiate(LaserAttackPrefab, m_leftOrb);
            m_LaserLeftAttack.transform.localPosition = new Vector3(0.39f, 0, 0);
            m_LaserLeftAttack.transform.localEulerAngles = new Vector3(0f, 0f, -90);
            m_LaserLeftAttack.SetActive(false);

            m_LaserRightAttack = Instantiate(LaserAttackPrefab, m_rightOrb);
            m_LaserRightAttack.transform.localPosition = new Vector3(0.39f, 0, 0);
            m_LaserRightAttack.transform.localEulerAngles = new Vector3(0f, 0f, -90);
            m_LaserRightAttack.SetActive(false);
        }

        public void InitializeAttack()
        {
            RightOrb_02_AutoTapSkill.SetActive(true);
            m_rightOrbAnim.SetTrigger("EnterOrb");
            // Each orb's timer is zeroed when that orb enters, so its first shot comes a full
            // interval later.
            m_attackRightDeltaTime = 0;
            // Random.value lies between 0 and 1, so the left orb enters up to one second after the
            // right one.
            LeanTween.delayedCall(UnityEngine.Random.value, ActivateDelayedOrb);
            SoundModel.Instance.Play(SoundEnum.ZappingInvo, false);
        }

        private void ActivateDelayedOrb()
        {
            LeftOrb_02_AutoTapSkill.SetActive(true);
            m_leftOrbAnim.SetTrigger("EnterOrb");
            m_attackLeftDeltaTime = 0;
            SoundModel.Instance.Play(SoundEnum.ZappingInvo, false);
        }

        public void DoConstantDamage()
        {
            m_attackLeftDeltaTime += Time.deltaTime;
            m_attackRightDeltaTime += Time.deltaTime;

            // Resetting to zero drops the overshoot. At 60 frames per second, the left orb fires
            // every 16 frames (about 0.27 s) and the right one every 10 frames (about 0.17 s).
            if (m_attackLeftDeltaTime > 0.26f)
            {
                m_attackLeftDeltaTime = 0;
                m_leftOrbAnim.SetTrigger("Attack");
                m_LaserLeftAttack.SetActive(true);
                // Each laser shows for 0.12 seconds, which is shorter than either interval, so
                // flashes from one orb do not overlap.
                LeanTween.delayedCall(0.12f, RemoveLeftLaser);
                RotateTowardsTarget(Vector3.zero);
                ResizeToTarget(Vector3.zero);
                SoundModel.Instance.Play(SoundEnum.ZappingHit, false);
                EnemyController.Instance.PlayAnimation(EnemyAnimations.Hit, false);
                PlayerController.Instance.DoConstantDamageHit();
            }
            if (m_attackRightDeltaTime > 0.16f)
            {
                m_attackRightDeltaTime = 0;
                m_rightOrbAnim.SetTrigger("Attack");
                m_LaserRightAttack.SetActive(true);
                LeanTween.delayedCall(0.12f, RemoveRightLaser);
                SoundModel.Instance.Play(SoundEnum.ZappingHit, false);
                EnemyController.Instance.PlayAnimation(EnemyAnimations.Hit, false);
                PlayerController.Instance.DoConstantDamageHit();
            }
        }

        private void RemoveLeftLaser()
        {
            m_LaserLeftAttack.SetActive(false);
        }

        private void RemoveRightLaser()
        {
            m_LaserRightAttack.SetActive(false);
        }

        public void FinishAttack()
        {
            m_rightOrbAnim.SetTrigger("OutOrb");
            // The left orb leaves up to one second after the right one, matching the staggered
            // entry.
            LeanTween.delayedCall(UnityEngine.Random.value, DeActivateDelayedOrb);
            SoundModel.Instance.Play(SoundEnum.ZappingInvo, false);
            LeanTween.delayedCall(0.25f, RemoveRightOrb);
        }

        private void DeActivateDelayedOrb()
        {
            m_leftOrbAnim.SetTrigger("OutOrb");
            SoundModel.Instance.Play(SoundEnum.ZappingInvo, false);
            LeanTween.delayedCall(0.25f, RemoveLeftOrb);
        }

        private void RemoveLeftOrb()
        {
            LeftOrb_02_AutoTapSkill.SetActive(false);
        }

        private void RemoveRightOrb()
        {
            RightOrb_02_AutoTapSkill.SetActive(false);
        }

        private void ResizeToTarget(Vector3 target)
        {
        }

        private void RotateTowardsTarget(Vector3 target)
        {
        }
    }
}
