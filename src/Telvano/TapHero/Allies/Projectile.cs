/*
 * Moves a reusable projectile from a fixed start pose toward the current enemy, then plays impact
 * particles and hides itself. Launch stores the hero and calls LoadProjectile to reset and
 * activate it. Update then steers it with Fly, plus RotateTowardsTarget when LookAt is set, until
 * it is within collision distance, and then calls Impact. LoadProjectile and Impact share
 * m_Impacted, so each flight damages the enemy at most once.
 */
using System.Collections;
using System.Collections.Generic;
using Telvano.TapHero;
using UnityEngine;

namespace Telvano.TapHero
{
    public class Projectile : MonoBehaviour
    {
        public SpriteRenderer ProjectileSprite;
        public ParticleSystem ImpactParticles;
        [Header("Projectile Configuration")]
        public float ProjectileSpeed = 10f;
        public float StartGravityForce = 1f;
        public float StartDragForce = .5f;
        public float TimeToLookAt = 1f;

        [Header("Look At Configuration")]
        public bool LookAt;
        public Vector3 RotationAngle;
        public float OffsetAngle;
        [Header("Mark Only one")]
        public bool AxisXAngle;
        public bool AxisYAngle;
        public bool AxisZAngle;

        [Header("Enemy Position")]
        public Vector3 EnemyOffsetPosition;

        [Header("")]
        public float CollisionDistance = 1f;
        public float BossCollisionDistance = 1.5f;
        private Vector3 velocity = Vector3.zero;
        private float drag = .5f;
        private Vector3 m_StartPos;
        private Quaternion m_StartRot;
        private float m_StartGravity;
        private float m_StartDragForce;
        private float m_Time;
        private Hero m_Hero;
        private bool m_Init;
        private Coroutine m_WaitImpactCoroutine;
        private bool m_DoDamage;

        private bool m_Impacted = true;

        /// <summary>
        /// The object stays hidden until LoadProjectile activates it, so Update does not run before
        /// a launch.
        /// </summary>
        private void Awake()
        {
            gameObject.SetActive(false);
            m_WaitImpactCoroutine = null;
            m_DoDamage = true;
            m_Impacted = true;
        }

        /// <summary>
        /// Records the pose and force values each flight restarts from. Fly keeps increasing
        /// StartGravityForce, so its initial value must be saved here to be restored.
        /// </summary>
        public void Init(Vector3 startPosition)
        {
            m_Init = true;
            m_StartPos = startPosition;
            m_StartGravity = StartGravityForce;
            m_StartDragForce = StartDragForce;
            m_StartRot = transform.rotation;
        }

        public void LoadProjectile()
        {
            // Without an explicit Init, the first load fixes the start pose to wherever the object
            // currently is.
            if (!m_Init)
            {
                Init(transform.position);
            }

            ImpactParticles.Simulate(0, true, true);
            // A relaunch while the previous shot is still in the air lands that shot first: it
            // plays the impact and damages the enemy before the reset.
            if(m_DoDamage && !m_Impacted)
            {
                ProjectileSprite.enabled = false;
                ImpactParticles.Play();
                m_Hero.DamageEnemy();
            }

            gameObject.SetActive(true);
            ImpactParticles.gameObject.SetActive(true);
            ProjectileSprite.enabled = true;
            transform.position = m_StartPos;
            transform.rotation = m_StartRot;
            StartGravityForce = m_StartGravity;
            drag = m_StartDragForce;
            velocity = Vector3.zero;
            m_Time = 0;
            m_Impacted = false;
            // Stops a pending hide from the last impact so it cannot deactivate this new flight.
            if (m_WaitImpactCoroutine != null)
            {
                StopCoroutine(m_WaitImpactCoroutine);
            }
        }

        public void Launch(Hero hero)
        {
            m_Hero = hero;
            LoadProjectile();
        }

        private Vector3 GetTargetPosition()
        {
            Vector3 target;
            if (Singleton<EnemyController>.Instance.CurrentEnemyGO != null)
            {
                target = Singleton<EnemyController>.Instance.CurrentEnemyGO.DamageArea.transform.position + EnemyOffsetPosition;
            }
            else
            {
                target = Vector3.zero + EnemyOffsetPosition;
            }
            return target;
        }

        void Update()
        {
            var target = GetTargetPosition();

            var collisionDistance = CollisionDistance;

            // Boss fights use the larger BossCollisionDistance, which is 1.5 instead of 1 with the
            // defaults.
            if(Singleton<StageModel>.Instance.CurrentEnemy != null && Singleton<StageModel>.Instance.CurrentEnemy.IsBoss)
            {
                collisionDistance = BossCollisionDistance;
            }

            if (Vector3.Distance(target, transform.position) <= collisionDistance)
            {
                Impact();
            }
            else
            {
                if (LookAt)
                {
                    RotateTowardsTarget(target, m_Time);
                }
                Fly(target);
            }

            m_Time += Time.deltaTime;
        }

        private void RotateTowardsTarget(Vector3 target, float t)
        {
            var toTarget = target - transform.position;
            float angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
            // The angle is measured in the XY plane. The blend factor t / TimeToLookAt reaches 1
            // after TimeToLookAt seconds, and because Slerp clamps it, the rotation then tracks
            // the target exactly.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(TruncateAxisAngle(angle)), t / TimeToLookAt);
        }

        private Vector3 TruncateAxisAngle(float angle)
        {
            // Each marked axis gets the aim angle plus OffsetAngle, and unmarked axes keep
            // RotationAngle; marking several axes gives them all the same angle.
            float x = AxisXAngle ? angle + OffsetAngle : RotationAngle.x;
            float y = AxisYAngle ? angle + OffsetAngle : RotationAngle.y;
            float z = AxisZAngle ? angle + OffsetAngle : RotationAngle.z;

            return new Vector3(x, y, z);
        }

        private void Fly(Vector3 target)
        {
            var v = (target - transform.position).normalized;
            // Velocity is the aim direction times ProjectileSpeed minus drag on X and gravity on
            // Y, each growing by 1 per second. With speed 10 aiming right, the first frame gives
            // (9.5, -1, 0) and a second later about (8.5, -2, 0).
            velocity = (v * ProjectileSpeed) - new Vector3(drag, StartGravityForce, 0);
            StartGravityForce += Time.deltaTime;
            drag += Time.deltaTime * 1;
            transform.position += velocity * Time.deltaTime;
        }

        private void Impact()
        {
            // Update calls this every frame while in range, so the flag makes the effect run only
            // once per flight.
            if(!m_Impacted)
            {
                m_Impacted = true;
                ProjectileSprite.enabled = false;
                float duration = 1;
                if(ImpactParticles != null)
                {
                    ImpactParticles.Play();
                    duration = ImpactParticles.main.duration;
                }

                if(m_Hero.heroUsesProjectiles)
                {
                    m_Hero.DamageEnemy();
                }

                m_WaitImpactCoroutine = StartCoroutine(WaitForImpactParticles(duration));
            }

        }

        private IEnumerator WaitForImpactParticles(float time)
        {
            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }
    }
}
