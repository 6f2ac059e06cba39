/*
 * Moves and resizes a sprite mask to frame a given UI button and starts a blinking highlight on
 * it. ShowMaskButton chooses a shape, resets the mask to its start position and scale, and sets
 * the scale ratio. It then tweens the mask onto the button over one second, and after that pings
 * the blink alpha. SetAspectRatio shares m_scaleRatio and m_backgroundScaled with ShowMaskButton
 * and must run before the target size is computed.
 */
using UnityEngine;
using System;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class FTUEMaskController : Singleton<FTUEMaskController> 
    {
        [Serializable]
        public class FTUEShapeMask
        {
            public Sprite MaskSprite;
            public Sprite BlinkSprite;
            public Vector3 Size;
        }

        public FTUEShapeMask[] Shapes;
        public Transform MaskBackground;
        public GameObject Blink;
            
    	public void ShowMaskButton(Transform buttonTransform, int shapeID = 0)
    	{
            GetComponent<SpriteMask>().sprite = Shapes[shapeID].MaskSprite;
            Blink.GetComponent<SpriteRenderer>().sprite = Shapes[shapeID].BlinkSprite;

            MaskBackground.gameObject.SetActive(true);

            ResetBeforeTween();
            SetAspectRatio();

            Vector3 finalSize = new Vector3();
            // The target scale is the button size divided by the shape's size; a 200x100 button
            // with a 100x50 shape gives (2, 2, 1). An out-of-range shapeID throws.
            finalSize.x = buttonTransform.GetComponent<RectTransform>().sizeDelta.x / Shapes[shapeID].Size.x;
            finalSize.y = buttonTransform.GetComponent<RectTransform>().sizeDelta.y / Shapes[shapeID].Size.y;
            finalSize.z = 1f;

            finalSize /= m_scaleRatio;

            LeanTween.scale(gameObject, finalSize, 1f).setEaseOutQuad();
            LeanTween.move(gameObject, buttonTransform.position, 1f).setEaseOutQuad();

            // The blink starts only after the one-second move, going back and forth between full
            // transparency and alpha 0.4.
            LeanTween.alpha(Blink, .4f, .5f).setDelay(1.0f).setLoopPingPong();
        }
        
        private void ResetBeforeTween()
        {
            // Stops the previous blink loop, then hides the blink at alpha 0 so it stays invisible
            // until the delayed tween starts.
            LeanTween.cancel(Blink);
            transform.position = m_maskInitialPosition; 
            transform.localScale = m_maskScaleOut;
            
            Blink.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }

        private void SetAspectRatio()
        {
            m_scaleRatio = GameConsts.CameraOrthographicSize / GameConsts.CameraOrthographicSizeiPad;

            // When the camera is scaled for iPad, the ratio is kept and divides the mask's target
            // scale.
            if(GameConsts.iPadCameraScaled)
            {
                return;
            }
            else
            {
                // Otherwise the background is scaled once only, so repeated calls don't compound.
                // The ratio becomes 1, which leaves the mask size unchanged.
                if (!m_backgroundScaled)
                {
                    MaskBackground.position *= m_scaleRatio;
                    MaskBackground.localScale *= m_scaleRatio;
                    m_backgroundScaled = true;
                }

                m_scaleRatio = 1;
            }        
        }

        private float m_scaleRatio;
        private bool m_backgroundScaled;
        private Vector3 m_maskScaleOut = new Vector3(12f, 14f, 1f);
        private Vector3 m_maskInitialPosition = new Vector3(0f, 8f, 0f);
    }
}
