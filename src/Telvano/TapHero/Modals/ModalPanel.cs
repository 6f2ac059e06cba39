/*
 * Base class for every modal. Awake calls Show, which adds the panel to ModalPanelModel.AllPanels
 * and registers Destroy as a back-button action. Destroy undoes both and destroys the GameObject.
 * Hide only unregisters it. Start calls the UpdateLanguage hook for subclasses.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class ModalPanel : MonoBehaviour {
		/// <summary>
		/// If a Modal window needs custom info to be opened, this will be the way to access it.
		/// </summary>
		/// 
		public object parameter1;
		public object parameter2;

		protected virtual void Awake()
		{
			Show ();
		}

		protected virtual void Start()
		{
			UpdateLanguage ();
		}
			
		public virtual void Show()
		{
			// The Unity null check stops calls on a panel that is already destroyed, for example a
			// queued back-button action that fires after Destroy.
			if(this == null || gameObject == null)
				return;

			//Show background
			ModalPanelModel.AddPanel (this.gameObject);

			// Destroy is pushed here and removed in Destroy, so the back button closes the panel
			// through the same cleanup as the close buttons.
			GameController.Instance.PushBackButtonAction(Destroy);

            SoundModel.Instance.Play(SoundEnum.PanelIn);
		}

		public virtual void Hide()
		{
			if(this == null || gameObject == null)
				return;

			//Hide background
			ModalPanelModel.RemovePanel (this.gameObject);

            SoundModel.Instance.Play(SoundEnum.PanelOut);
        }

		public virtual void Destroy()
		{
            if (this == null || gameObject == null)
                return;

            // Records that removal went through this method, so OnDestroy skips the test-mode
            // warning.
            customDestroyMethodCalled = true;
            //Hide background
            ModalPanelModel.RemovePanel (this.gameObject);

			GameController.Instance.RemoveBackButtonAction (Destroy);

			Object.Destroy(gameObject);
		}
        private bool customDestroyMethodCalled;

        protected virtual void OnDestroy()
        {
            if (customDestroyMethodCalled || !GameModel.IsTestMode || ModalPanelModel.Instance == null)
                return;

            ModalPanelModel.Instance.ShowOnDestroyWarningSoon();
        }

        protected virtual void UpdateLanguage()
		{
			//Localize Texts
		}
	}
}
