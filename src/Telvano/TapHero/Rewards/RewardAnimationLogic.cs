/*
 * Deactivates its parent object when AnimationFinished is called, hiding the whole reward with it.
 */
using Telvano.TapHero;
using UnityEngine;

namespace Telvano.TapHero
{
    public class RewardAnimationLogic : MonoBehaviour
    {
        public void AnimationFinished()
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }
}
