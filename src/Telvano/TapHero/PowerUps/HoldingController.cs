/*
 * Draws a lightning beam from the player's held finger to the current enemy while the effect is
 * switched on. Three effect objects are created once under a container and kept hidden.
 * ActivateFingerOfGod(true) hooks the touch-move and touch-end events. Each move places the finger
 * marker, stretches and rotates the beam toward a jittered point on the enemy's damage area, and
 * moves the hit effect there. Releasing the touch hides the beam and stops the looping sound, and
 * ActivateFingerOfGod(false) also unhooks the events.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class HoldingController : Singleton<HoldingController>
    {
        public Transform HoldingFxContainer;
        public GameObject FollowTouchPrefab;
        public GameObject LightningAttackPrefab;
        public GameObject HitLighningPrefab;

        private GameObject m_FollowTouchInstance;
        private GameObject m_LightningAttackInstance;
        private GameObject m_HitLightningInstance;
        private float m_Height;

        private bool m_IsPlayingSound;

        private void Awake()
        {
            m_instance = this;
            Initialize();
        }

        public void Initialize()
        {
            // The null checks let Initialize run again without creating duplicates; each call
            // still hides all three objects.
            if (m_FollowTouchInstance == null)
            {
                m_FollowTouchInstance = Instantiate(FollowTouchPrefab, Vector3.zero, Quaternion.identity, HoldingFxContainer);
            }
            if (m_LightningAttackInstance == null)
            {
                m_LightningAttackInstance = Instantiate(LightningAttackPrefab, Vector3.zero, Quaternion.identity, HoldingFxContainer);
                // The sprite's height at unit scale, which ResizeToTarget uses to turn a distance
                // into a y scale.
                m_Height = m_LightningAttackInstance.GetComponentInChildren<SpriteRenderer>().size.y;
            }
            if (m_HitLightningInstance == null)
            {
                m_HitLightningInstance = Instantiate(HitLighningPrefab, Vector3.zero, Quaternion.identity, HoldingFxContainer);
            }

            m_FollowTouchInstance.SetActive(false);
            m_LightningAttackInstance.SetActive(false);
            m_HitLightningInstance.SetActive(false);
        }

        private void PlayerHoldTouchHandler(int touchId, Vector3 position)
        {
            m_FollowTouchInstance.SetActive(true);
            Vector3 convertedPos = StageController.Instance.MainCamera.ScreenToWorldPoint(position);
            // The two-argument constructor sets z to zero, so the marker sits on the plane
            // whatever depth the camera conversion returns.
            m_FollowTouchInstance.transform.position = new Vector3(convertedPos.x, convertedPos.y);
            if (!m_FollowTouchInstance.activeSelf)
            {
                m_FollowTouchInstance.SetActive(true);
            }
            SpawnLightning(position);
            PlayHoldingSound();
        }

        private void PlayHoldingSound()
        {
            // Move events arrive on every frame of a drag, so the flag starts the loop sound only
            // once per hold.
            if(!m_IsPlayingSound)
            {
                m_IsPlayingSound = true;
                SoundModel.Instance.Play(SoundEnum.FingerOfGodLoop, false);
            }
            
        }

        private void StopHoldingSound()
        {
            if(m_IsPlayingSound)
            {
                m_IsPlayingSound = false;
                SoundModel.Instance.StopSound(SoundEnum.FingerOfGodLoop);
            }
        }

        private void SpawnLightning(Vector3 position)
        {
            if (!m_LightningAttackInstance.activeSelf)
            {
                m_LightningAttackInstance.SetActive(true);
            }
            // With no enemy, the beam is still shown but keeps its last position, angle and
            // length.
            if (EnemyController.Instance.CurrentEnemyGO != null)
            {
                Vector3 target = EnemyController.Instance.CurrentEnemyGO.DamageArea.transform.position;
                Vector3 targetRandomized = RandomizeTargetPosition(target);

                // The beam starts at the finger marker, which PlayerHoldTouchHandler has just
                // moved to the touch.
                m_LightningAttackInstance.transform.position = m_FollowTouchInstance.transform.position;
                RotateTowardsTarget(targetRandomized);
                ResizeToTarget(targetRandomized);
                SpawnHitFX(targetRandomized);
            }
        }

        private void SpawnHitFX(Vector3 target)
        {
            if(!m_HitLightningInstance.activeSelf)
            {
                m_HitLightningInstance.SetActive(true);
            }
            m_HitLightningInstance.transform.position = target;
        }

        private Vector3 RandomizeTargetPosition(Vector3 target)
        {
            // Jitter of up to 0.25 sideways and 0.5 vertically makes successive strikes land at
            // different spots; the returned point has z of zero.
            float xBound = 0.25f;
            float yBound = 0.5f;
            float targetX = UnityEngine.Random.Range(target.x - xBound, target.x + xBound);
            float targetY = UnityEngine.Random.Range(target.y - yBound, target.y + yBound);
            return new Vector3(targetX, targetY);
        }

        private void ResizeToTarget(Vector3 target)
        {
            float currentDistance = Vector2.Distance(m_LightningAttackInstance.transform.position, target);
            // Only y is scaled. With a sprite height of 2 and a distance of 5, the y scale becomes
            // 2.5, so the beam ends at the target.
            m_LightningAttackInstance.transform.localScale = new Vector3(m_LightningAttackInstance.transform.localScale.x, currentDistance / m_Height, m_LightningAttackInstance.transform.localScale.z);
        }

        private void RotateTowardsTarget(Vector3 target)
        {
            Vector3 diff = target - m_LightningAttackInstance.transform.position;
            // Atan2 gives the angle from the x axis, and subtracting 90 degrees turns the sprite's
            // local up axis toward the target. Example: a target straight above gives 90, so the
            // rotation is 0.
            float rotate_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90;
            Quaternion rotation = Quaternion.AngleAxis(rotate_z, Vector3.forward);
            m_LightningAttackInstance.transform.rotation = rotation;
        }

        /// <summary>
        /// This overload matches the touch-event signature; the position is not used.
        /// </summary>
        private void RemoveLightning(Vector3 position)
        {
            RemoveLightning();
        }

        private void RemoveLightning()
        {
            m_LightningAttackInstance.SetActive(false);
            m_HitLightningInstance.SetActive(false);
        }

        private void PlayerReleasedTouchHandler(int touchId, Vector3 position)
        {
            m_FollowTouchInstance.SetActive(false);
            RemoveLightning(position);
            StopHoldingSound();
        }

        public void ActivateFingerOfGod(bool enable)
        {
            if (enable)
            {
                TouchModel.s_touchMoveEvent += PlayerHoldTouchHandler;
                TouchModel.s_touchEndEvent += PlayerReleasedTouchHandler;
                SoundModel.Instance.Play(SoundEnum.FingerOfGodStart, false);
            }
            else
            {
                m_FollowTouchInstance.SetActive(false);
                RemoveLightning();
                TouchModel.s_touchMoveEvent -= PlayerHoldTouchHandler;
                TouchModel.s_touchEndEvent -= PlayerReleasedTouchHandler;
                SoundModel.Instance.Play(SoundEnum.FingerOfGodEnd, false);
                // The loop sound is stopped here as well, because once the handlers are unhooked
                // no release event reaches PlayerReleasedTouchHandler.
                if(m_IsPlayingSound)
                {
                    m_IsPlayingSound = false;
                    SoundModel.Instance.StopSound(SoundEnum.FingerOfGodLoop);
                }
            }
        }
    }
}
