/*
 * Hit text that keeps the base rise-and-fade but returns itself to the skill text pool.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class HitSkillText : HitText 
	{
		public override void Move()
		{
			base.Move();
		}

		public override void Fade()
		{
			base.Fade();
		}

		protected override void ReturnToPool()
		{
			HitSkillTextPooling.Instance.Return(gameObject);
		}
	}
}
