using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class GizmoPresentationModalPanel : ModalPanel
    {
        #region Public Attributes

        /// <summary>
        /// The sprite of the Gizmo.
        /// </summary>
        public Image IconSprite;

        /// <summary>
        /// The gizmo's name.
        /// </summary>
        public MeshText GizmoName;

        /// <summary>
        /// The gizmo's animator.
        /// </summary>
        public Animator Animator;
        #endregion

        #region Public Methods

        /// <summary>
        /// Inits the panel by the gizmoID passed.
        /// </summary>
        /// <param name="gizmoID">The gizmoID</param>
        public void InitPanel(GizmoID gizmoID)
        {
            string id = gizmoID.ToString();
            string nameID = "GIZMO_NAME_" + id;

            // The atlas sprite is looked up by the enum name.
            IconSprite.sprite = EquipmentModel.Instance.EquipmentAtlas.GetSprite(id);
            // Shows the raw ID when no localized name exists.
            GizmoName.Text = LocalizationModel.Instance.LocalizedStringExists(nameID) ? LocalizationModel.Instance.GetLocalizedString(nameID) : id;

            StartCoroutine(TimeOut());
        }

        /// <summary>
        /// Closes itself: 3 s on screen, then the Exit trigger, then 0.2 s for the exit animation
        /// before the panel is destroyed.
        /// </summary>
        private IEnumerator TimeOut()
        {
            yield return new WaitForSeconds(3f);
            Animator.SetTrigger("Exit");
            yield return new WaitForSeconds(0.2f);
            HideAndDestroyPanel();
        }
        #endregion

        #region Private / Protected Methods

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }
        #endregion
    }

}
