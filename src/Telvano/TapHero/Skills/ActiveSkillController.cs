/*
 * Counts down active skill timers with coroutines, keeping one active and one cooldown coroutine
 * per skill ID. A skill's active timer runs to zero in 0.25-second steps, and then its cooldown
 * timer runs the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class ActiveSkillController : Singleton<ActiveSkillController>
    {
        //This is used so only 1 (the last one) coroutine runs for each skill if the skill isn't a "stack" type of skill.
        private Dictionary<int, Coroutine> m_allActiveTimers = new Dictionary<int, Coroutine>();
        private Dictionary<int, Coroutine> m_allCooldownTimers = new Dictionary<int, Coroutine>();

        /// <summary>
        /// Stops both running coroutines for the skill before restarting, so a reactivation never
        /// leaves an old countdown also subtracting.
        /// </summary>
        public void RunActiveSkillTimer (ActiveSkillInfo skill)
        {
            int skillID = (int)skill.SkillID;
            if(m_allActiveTimers.ContainsKey(skillID) && m_allActiveTimers[skillID] != null)
            {
                StopCoroutine(m_allActiveTimers[skillID]);
            }

            if (m_allCooldownTimers.ContainsKey(skillID) && m_allCooldownTimers[skillID] != null)
            {
                StopCoroutine(m_allCooldownTimers[skillID]);
            }

            m_allActiveTimers[skillID] = StartCoroutine(RunActiveTimer(skill));
        }

        public void RunCoolDownTimer(ActiveSkillInfo skill)
        {
            int skillID = (int)skill.SkillID;

            if (m_allCooldownTimers.ContainsKey(skillID) && m_allCooldownTimers[skillID] != null)
            {
                StopCoroutine(m_allCooldownTimers[skillID]);
            }

            m_allCooldownTimers[skillID] = StartCoroutine(RunCooldownTimer(skill));
        }

        private IEnumerator RunActiveTimer(ActiveSkillInfo skill)
        {
            // With 0.25 s steps, an active time of 0.3 ticks twice, to 0.05 and then -0.2, ending
            // after about 0.5 s.
            while (skill.ActiveTimer > 0)
            {
                yield return new WaitForSeconds(0.25f);
                skill.DecreaseFromActiveTimer(0.25);
            }
            // The cooldown only begins counting once the active time is spent.
            RunCoolDownTimer(skill);
        }

        private IEnumerator RunCooldownTimer(ActiveSkillInfo skill)
        {
            while (skill.CoolDownTimer > 0)
            {
                yield return new WaitForSeconds(0.25f);
                skill.DecreaseFromCoolDownTimer(0.25);
            }
        }
    }
}
