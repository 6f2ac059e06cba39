/*
 * Shows a box effect through an enter, attack and exit cycle of animator triggers. Awake caches
 * the animator and hides the box, so InitializeAttack must run first to show it. FinishAttack
 * plays the exit and hides the object 0.7 seconds later through LeanTween.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class CritBoxController : Singleton<CritBoxController>
    {
        public GameObject SurpriseBox_03_SkillCritical;

        private Animator m_surpriseBoxAnim;

        private void Awake()
        {
            m_instance = this;

            m_surpriseBoxAnim = SurpriseBox_03_SkillCritical.GetComponent<Animator>();
            SurpriseBox_03_SkillCritical.SetActive(false);
        }

        public void InitializeAttack()
        {
            SurpriseBox_03_SkillCritical.SetActive(true);
            m_surpriseBoxAnim.SetTrigger("Enter");
            SoundModel.Instance.Play(SoundEnum.CritBoxInvo, false);
        }

        public void Attack()
        {
            m_surpriseBoxAnim.SetTrigger("Attack");
        }

        public void FinishAttack()
        {
            m_surpriseBoxAnim.SetTrigger("Exit");
            LeanTween.delayedCall(0.7f, SetInactive);
        }
        public void SetInactive()
        {
            SurpriseBox_03_SkillCritical.SetActive(false);
        }
    }
}
