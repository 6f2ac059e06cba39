/*
 * Critical-hit text using base HitText motion and fading, returned to the critical-text pool when
 * done.
 */
namespace Telvano.TapHero
{
    public class HitCriticalText : HitText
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
            HitCriticalTextPooling.Instance.Return(gameObject);
        }
    }
}
