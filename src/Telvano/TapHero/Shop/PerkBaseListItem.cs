/*
 * Shared base for shop perk rows. It holds their common UI references, and the button press goes
 * through the virtual ButtonAction that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class PerkBaseListItem : MonoBehaviour
    {
        public Image     Icon;
        public MeshText  Title;
        public MeshText  Description;
        public MeshText  BonusText;
        public MeshText  ButtonText;
        public MeshText  ButtonPrice;
        public Button    Button;
        protected Animator m_animator;
        public Image     Diamond; 

        /// <summary>
        /// Entry point for the button's click; it runs the subclass's ButtonAction, which does
        /// nothing in this base class.
        /// </summary>
        public void ButtonPressed()
        {
            ButtonAction();
        }

        protected virtual void ButtonAction()
        {
        }
        public virtual void ResetPerk()
        {
        }
        public virtual void UpdateUIButtons()
        {
        }
    }
}
