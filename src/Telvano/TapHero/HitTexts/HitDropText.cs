/*
 * Drop-style hit text whose height follows the base class value disp, raised by a random offset
 * chosen once per instance, and which goes back to the drop-text pool.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class HitDropText : HitText
    {
        public Vector3 Offset;

        public float MaxRandomStartPositionY;

        float m_RandomStartPositionY;

        private void Start()
        {
            m_RandomStartPositionY = Random.Range(0, MaxRandomStartPositionY);
        }


        public override void Move()
        {
            Vector3 position = transform.localPosition + Offset;
            // x and z shift by Offset on every call, while y is recomputed: disp 0.5, Offset.y 20
            // and random offset 10 give 230.
            position.y = disp * (400) + Offset.y + m_RandomStartPositionY;

            transform.localPosition = position;
        }

        public override void Fade()
        {
            base.Fade();
        }

        protected override void ReturnToPool()
        {
            HitDropTextPooling.Instance.Return(gameObject);
        }
    }
}
