/*
 * Floating hit number that rises and fades over about one second of frame time, then deactivates
 * itself and goes back to a pool. Initialize must be the entry point: it resets the state and
 * starts the Launch coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Telvano.TapHero
{
	public class HitText : MonoBehaviour 
	{
		public TextMeshProUGUI text;

		protected float disp = 0;

		protected Color color;

		public void Initialize(string value)
		{
			// Activated first because Unity cannot start a coroutine on an inactive GameObject.
			this.gameObject.SetActive(true);
			text.text = value;
			disp = 0f;
			color = Color.white;
			StartCoroutine(Launch());
		}

		public virtual void Move()
		{
			Vector3 p = transform.localPosition;
			// Rises 400 units over the animation, starting at 350; with disp 0.5, y is 550.
			p.y = disp*400+350;
			transform.localPosition = p;
		}

		public virtual void Fade()
		{
			color.a = 1-disp;
			text.color = color;
		}

		IEnumerator Launch()
		{
			while(disp < 1f)
			{
				disp+=Time.deltaTime;
				Move();
				Fade();
	
				yield return new WaitForEndOfFrame();
			}

			this.gameObject.SetActive(false);	

			ReturnToPool();
		}

		/// <summary>
		/// Subclasses override this so that each text type goes back to its own pool.
		/// </summary>
		protected virtual void ReturnToPool()
		{
			HitTextPooling.Instance.Return(this.gameObject);
		}
	}
}
