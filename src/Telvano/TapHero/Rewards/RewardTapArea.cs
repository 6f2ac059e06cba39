/*
 * Turns screen touches into reward claims. While enabled, it subscribes to TouchModel's static
 * touch-begin event, casts a ray from the touch point, and claims the reward if its own collider
 * is hit.
 */
using Telvano.TapHero;
using UnityEngine;

namespace Telvano.TapHero
{
    public class RewardTapArea : MonoBehaviour
    {
        public BoxCollider TouchCollider;
        public RewardLogic rewardLogic;
        /// <summary>
        /// Guards against adding or removing the handler twice on the static event.
        /// </summary>
        private bool m_Enabled;

        private void Awake()
        {
            Enable();
        }
        private void OnEnable()
        {
            Enable();
        }

        private void OnDestroy()
        {
            // Unsubscribes so the static event keeps no handler belonging to a destroyed object.
            Disable();
        }

        private void RewardTouchedHandler(int touchId, Vector3 position)
        {
            Vector3 pos = Singleton<StageController>.Instance.MainCamera.ScreenToWorldPoint(position);//-50 is the camera distance
            pos.z = -50;

            RaycastHit hit;
            // Mask 1 limits the ray to layer 0.
            int rayMask = 1;
            // Taps are ignored while any modal panel is open.
            bool IsAnyAlertOn = ModalPanelModel.AllPanels.Count > 0;

            if(!IsAnyAlertOn)
            {
                if(Physics.Raycast(pos, Vector3.forward, out hit, 100, rayMask))
                {
                    if(hit.collider == TouchCollider)
                    {
                        rewardLogic.ClaimReward();
                        Disable();
                    }
                }
            }
        }

        public void Disable()
        {
            if(m_Enabled)
            {
                TouchModel.s_touchBeginEvent -= RewardTouchedHandler;
                m_Enabled = false;
            }
        }

        public void Enable()
        {
            if (!m_Enabled)
            {
                TouchModel.s_touchBeginEvent += RewardTouchedHandler;
                m_Enabled = true;
            }
        }

    }
}
