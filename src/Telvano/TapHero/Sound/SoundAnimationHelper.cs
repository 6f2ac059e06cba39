/*
 * Gives a component method with no parameters that plays the CritBoxHit sound through SoundModel.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class SoundAnimationHelper : MonoBehaviour
    {
        public void PlayCritBoxHit()
        {
            SoundModel.Instance.Play(SoundEnum.CritBoxHit);
        }
    }
}
