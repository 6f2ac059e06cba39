/*
 * Shows a numeric value on a mesh text label with default double formatting.
 */
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class IAPItemUI : MonoBehaviour
    {
        public MeshText Value;

        public void Initialize(double value)
        {
            Value.Text = value.ToString();        
        }
    }
}
