/*
 * A fragment drop that flies to the fragment HUD text along a random curve from BezierController
 * and then credits its value. The flight runs in ItemCollecting, which finishes once the item is
 * near the target, its time is up or low quality is on. Trick drops credit BankPanel; all others
 * credit the player's fragments. While the fragment explanation has not been shown, landing opens
 * it. The object is destroyed 0.8 seconds after landing.
 */
using UnityEngine;
using Telvano.TapHero;
using System.Collections;
using DG.Tweening;

namespace Telvano.TapHero
{
    public class DroppedFragment : DroppedItem
    {
        private Vector3 m_targetPosition;
        private GameObject m_sprite;
        private Vector3[] m_FlyingControlPoints;
		private Vector3 m_FragmentsHUD;
        private double m_FragmentValue;

		protected override Vector3 FlyToTargetHUDPosition
        {
            get
            {
                // Zero means FragmentText has not been found yet; the position is cached
                // afterwards.
                if (m_FragmentsHUD == Vector3.zero)
                {
                    m_FragmentsHUD = GameObject.Find("FragmentText").transform.position;
                }
                return m_FragmentsHUD;
            }
        }

        /// <summary>
        /// trickPlayer routes the value to BankPanel instead of PlayerModel when the fragment
        /// lands.
        /// </summary>
        public void Initialize(bool skipFirstSteps, double value, bool trickPlayer = false)
        {
			m_sprite = GetComponentInChildren<SpriteRenderer>().gameObject;
            Initialize();
            if (skipFirstSteps)
            {
                this.Collect();
            }
            m_FragmentValue = value;
            m_TrickPlayer = trickPlayer;
		}

		protected override void FlownToItemCounter()
		{
            SoundModel.Instance.Play(SoundEnum.CollectFragment);

            if (m_TrickPlayer)
            {
                Singleton<BankPanel>.Instance.UpdateTrickyFragments(m_FragmentValue);
            }
            else
            {
                Singleton<PlayerModel>.Instance.AddFragment(m_FragmentValue, true);
            }
            this.m_sprite.SetActive(false);

            // Opens the explanation on each landing for as long as ModalPanelModel still reports
            // it as not shown.
            if(!Singleton<ModalPanelModel>.Instance.FragmentExplanationShown)
            {
                Singleton<ModalPanelModel>.Instance.CreatefragmentExplanationModalPanel();
            }

            base.StartCoroutine(this.DestroyLater());
		}

        protected override void FlyToItemCounter()
        {
            base.FlyToItemCounter();

            m_FlyingControlPoints = Singleton<BezierController>.Instance.GenerateRandomControlPointsFragment(this.transform.position, FlyToTargetHUDPosition);
        }

        protected override void DropMagic()
        {
            base.DropMagic();
        }

        protected override void ItemCollecting()
        {
            // Same end test as the diamond: within about 0.32 units (squared distance 0.1), past
            // the fly time, or low quality; isFlying makes the credit happen once.
            if (Vector3.SqrMagnitude(FlyToTargetHUDPosition - thisTransform.position) < 0.1 || flyTimer >= GameConsts.DroppedItemFlyTime || Singleton<SettingsModel>.Instance.IsLowQuality())
            {
                if (isFlying)
                {
                    isFlying = false;
                    FlownToItemCounter();
                }
            }
            else
            {
                SuperMagicFlying();
            }
        }

        private void SuperMagicFlying()
        {
            flyTimer += Time.deltaTime;
            // flyTimer divided by DroppedItemFlyTime gives t on the curve built in
            // FlyToItemCounter; the end test above stops the flight once the timer reaches the fly
            // time.
            var percentComplete = flyTimer / GameConsts.DroppedItemFlyTime;

            thisTransform.position = Singleton<BezierController>.Instance.CalculateNextMove(percentComplete, m_FlyingControlPoints);
        }

        IEnumerator DestroyLater()
        {
            yield return new WaitForSeconds(0.8f);
            Destroy(this.gameObject);
        }
    }
}
