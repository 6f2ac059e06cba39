/*
 * A diamond drop that, once collected, flies along a random cubic curve from BezierController to
 * the diamond HUD text and then credits its value. DropMagic drives it each frame: while
 * toBeCollected is set it keeps falling. Otherwise it moves along the curve until it is close to
 * the target, time runs out or low quality is on. It then credits once and destroys itself a
 * second later.
 */
using UnityEngine;
using Telvano.TapHero;
using System.Collections;
using DG.Tweening;

namespace Telvano.TapHero
{
    public class DroppedDiamond : DroppedItem
    {
        private Vector3 m_targetPosition;
        private GameObject m_sprite;
        private Vector3[] m_FlyingControlPoints;
        private Vector3 m_DiamondHUD;
        private int m_DiamondValue;

		protected override Vector3 FlyToTargetHUDPosition
        {
            get
            {
                // Zero means DiamondText has not been found yet; the found position is cached.
                if (m_DiamondHUD == Vector3.zero)
                {
                    m_DiamondHUD = GameObject.Find("DiamondText").transform.position;
                }
                return m_DiamondHUD;
            }
        }

		/// <summary>
		/// With skipFirstSteps the drop goes straight to Collect; the value defaults to one
		/// diamond.
		/// </summary>
		public void Initialize(bool skipFirstSteps, int diamondValue = 1)
        {
            m_sprite = GetComponentInChildren<SpriteRenderer>().gameObject;
            Initialize();
            if (skipFirstSteps)
            {
                this.Collect();
            }
            m_DiamondValue = diamondValue;
        }

		protected override void FlyToItemCounter()
		{
			base.FlyToItemCounter();

            m_FlyingControlPoints = Singleton<BezierController>.Instance.GenerateRandomControlPointsDiamond(this.transform.position, FlyToTargetHUDPosition);
		}

		protected override void FlownToItemCounter()
		{
			SoundModel.Instance.Play(SoundEnum.CollectDiamond);
			Singleton<PlayerModel>.Instance.AddDiamond(m_DiamondValue);
			this.m_sprite.SetActive(false);
			this.flownPS.Play();
			this.collectPS.Stop();
			base.StartCoroutine(this.DestroyLater());
		}

        protected override void DropMagic()
        {
			if (toBeCollected)
			{
				this.ItemFalling();
				return;
			}

			// A squared distance under 0.1 is about 0.32 units. Low quality makes this branch true
			// on the first frame, so no flight is shown, and isFlying prevents crediting twice.
			if (Vector3.SqrMagnitude(FlyToTargetHUDPosition - thisTransform.position) < 0.1f || flyTimer >= GameConsts.DroppedItemFlyTime || Singleton<SettingsModel>.Instance.IsLowQuality())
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
			// The fraction of GameConsts.DroppedItemFlyTime that has passed, used as t on the
			// four-point curve made in FlyToItemCounter.
			var percentComplete = flyTimer / GameConsts.DroppedItemFlyTime;

            thisTransform.position = Singleton<BezierController>.Instance.CalculateNextMove(percentComplete, m_FlyingControlPoints);
		}

		IEnumerator DestroyLater()
        {
            yield return new WaitForSeconds(1.0f);
            Destroy(this.gameObject);
        }
    }
}
