using System.Collections;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// The effect shown where the player taps, taken from a pool of effect objects (Prefab)
    /// </summary>
    public class TapFXController : ObjectPooling
    {
        // Seconds an effect stays on screen
        public float TapFXDuration = 0.5f;

        public void ShowSimpleTap(Vector3 position)
        {
            GameObject tapFX = GetAvailable();
            tapFX.transform.position = position;
            tapFX.SetActive(true);
            StartCoroutine(ReturnWhenDone(tapFX));
        }

        private IEnumerator ReturnWhenDone(GameObject tapFX)
        {
            yield return new WaitForSeconds(TapFXDuration);
            tapFX.SetActive(false);
            Return(tapFX);
        }
    }
}
