using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// A menu button (main menu, panel tabs) that shows whether it is the selected one, and whether it is still locked.
    /// </summary>
    public class ActivableButtons : MonoBehaviour
    {
        #region PUBLIC_FIELDS

        /// <summary>
        /// Shown while the button is the selected one.
        /// </summary>
        public GameObject ActiveState;

        /// <summary>
        /// Shown while the button is locked (the first-time tutorial unlocks it).
        /// </summary>
        public GameObject BlockedState;

        #endregion

        #region PUBLIC_PROPERTIES

        public bool IsBlocked { get; private set; }

        #endregion

        #region PRIVATE_FIELDS

        private bool m_active;

        #endregion

        #region PUBLIC_METHODS

        public void Activate(bool active)
        {
            m_active = active;
            ActiveState.SetActive(active && !IsBlocked);
        }

        public void SetBlocked(bool blocked)
        {
            IsBlocked = blocked;
            BlockedState.SetActive(blocked);
            ActiveState.SetActive(m_active && !blocked);
        }

        #endregion
    }
}
