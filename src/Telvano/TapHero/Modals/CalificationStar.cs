/*
 * One selectable star in a rating modal: Init stores its index, sprite and owning panel, and
 * SetStar reports the index to that panel. SetSprite needs the Image cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class CalificationStar : MonoBehaviour
    {
        public int Index;
        Image m_Image;
        CalificationModalPanel m_Parent;
        private void Awake()
        {
            m_Image = GetComponent<Image>();
        }

        public void SetSprite(Sprite sprite)
        {
            m_Image.sprite = sprite;

        }

        public void Init(int index, Sprite sprite, CalificationModalPanel parent)
        {
            Index = index;
            SetSprite(sprite);
            m_Parent = parent;
        }

        public void SetStar()
        {
            m_Parent.SetCurrentStar(Index);
        }
    }
}
