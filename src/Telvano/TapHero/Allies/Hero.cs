using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// One ally: attacks the current enemy every cooldown with its damage (HeroInfo holds its stats).
    /// </summary>
    public class Hero : MonoBehaviour
    {
        #region Fields
        public HeroID HeroID;
        public Animator Animator;

        // When true the damage is dealt when the projectile hits, else at once
        public bool heroUsesProjectiles;
        public Projectile Projectile;

        // The side of the stage the ally stands on
        public bool IsLeftSide;

        public HeroInfo HeroInfo { get; private set; }

        private float m_AttackTimer;
        #endregion

        #region Unity API
        private void Update()
        {
            if (HeroInfo == null || !HeroInfo.IsUnlocked() || HeroInfo.IsDead)
            {
                return;
            }

            if (Singleton<StageModel>.Instance.CurrentEnemy == null)
            {
                return;
            }

            m_AttackTimer += Time.deltaTime;
            float coolDown = (float)(double)HeroInfo.CurrentCoolDown;
            if (m_AttackTimer >= coolDown)
            {
                m_AttackTimer -= coolDown;
                Attack();
            }
        }
        #endregion

        #region Public
        public void InitializeHero(HeroInfo heroInfo)
        {
            HeroInfo = heroInfo;
            HeroID = heroInfo.HeroID;
            m_AttackTimer = 0;
        }

        public void DamageEnemy()
        {
            // Allies' hits show no hit text: StageController only shows it for position 0 (the player's)
            int damagePosition = IsLeftSide ? -1 : 1;
            Singleton<StageModel>.Instance.DamageCurrentEnemy(HeroInfo.CurrentDamage, damagePosition: damagePosition, isByFriend: true, friendIsLeft: IsLeftSide);
        }

        /// <summary>
        /// One of this ally's own passive skills was unlocked
        /// </summary>
        public void HandleUnlockSkill(SkillInfo skillInfo)
        {
            HeroInfo.HandleSkillStateChanged(skillInfo);
            Singleton<HeroesModel>.Instance.UpdateAllDPS();
        }

        /// <summary>
        /// One of this ally's own passive skills was locked again
        /// </summary>
        public void HandleRemoveSkill(SkillInfo skillInfo)
        {
            HeroInfo.HandleSkillStateChanged(skillInfo);
            Singleton<HeroesModel>.Instance.UpdateAllDPS();
        }

        /// <summary>
        /// The ally went back to level 0: off the stage until hired again
        /// </summary>
        public void ResetHero()
        {
            m_AttackTimer = 0;
            gameObject.SetActive(HeroInfo.IsUnlocked());
        }
        #endregion

        #region Private
        private void Attack()
        {
            Animator.SetTrigger("Attack");

            if (heroUsesProjectiles && Projectile != null)
            {
                Projectile.Launch(this);
            }
            else
            {
                DamageEnemy();
            }
        }
        #endregion
    }
}
