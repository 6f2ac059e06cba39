/*
 * Drives a button's Animator from pointer events: pressing fires "Pressed" only while the sibling
 * Button is interactable, and releasing always fires "Normal". Both components are cached in
 * Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class ButtonAnimateClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Animator m_animator;
        Button m_Button;

        private void Start()
        {
            m_animator = GetComponent<Animator>();
            m_Button = GetComponent<Button>();
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_Button.interactable)
                m_animator.SetTrigger("Pressed");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_animator.SetTrigger("Normal");
        }
    }

}
