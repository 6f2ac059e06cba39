/*
 * A generic yes/no alert. Each button can play a click sound and close the panel, then invokes a
 * caller-supplied delegate with this panel. PressButtonDestroyPanel decides whether Yes and No
 * close the panel. Both close buttons always close it before calling closeButtonDelegate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
	/// <summary>
	/// Please call InitPanel just after instantiating panel.
	/// </summary>
	public class AlertModalPanel : ModalPanel
	{
		public delegate void YesButtonDelegate(ModalPanel modalPanel);
		public delegate void NoButtonDelegate(ModalPanel modalPanel);
		public delegate void CloseButtonDelegate(ModalPanel modalPanel);

		public YesButtonDelegate yesButtonDelegate = null;
		public NoButtonDelegate noButtonDelegate = null;
		public CloseButtonDelegate closeButtonDelegate = null;
    
		public MeshText Title = null;
		public MeshText Description = null;

        public MeshText YesButtonText = null;
        public MeshText NoButtonText = null;

		public bool PlayClickSound = true;
		public bool PressButtonDestroyPanel = true;
		public bool BigCloseButtonNeedToDestroyPanel = true;

		/// <summary>
		/// The argument is a localization key, not display text; the title shows whatever
		/// GetLocalizedString returns for it.
		/// </summary>
		public void SetTitle(string title)
		{
			Title.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(title); 
		}

		public void SetDescription(string description)
		{
			Description.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(description); 
		}

		/// <summary>
		/// With PressButtonDestroyPanel false the panel stays open, and only the delegate, if set,
		/// reacts to the press.
		/// </summary>
		public void YesButtonPressed()
		{
			if (PlayClickSound) { SoundModel.Instance.Play(SoundEnum.Button); }
			if (PressButtonDestroyPanel) { HideAndDestroyPanel(); }
			if (yesButtonDelegate == null) { return; }
			yesButtonDelegate(this);
		}

		public void NoButtonPressed()
		{
			if (PlayClickSound) { SoundModel.Instance.Play(SoundEnum.Button); }
			if (PressButtonDestroyPanel) { HideAndDestroyPanel(); }
			if (noButtonDelegate == null) { return; }
			noButtonDelegate(this);
		}

		public void SmallClosePressed()
		{
			if (PlayClickSound) { SoundModel.Instance.Play(SoundEnum.Button); }
			HideAndDestroyPanel();
			if (closeButtonDelegate == null) { return; }
			closeButtonDelegate(this);
		}

		public void BigCloseButtonPressed()
		{
			if (PlayClickSound) { SoundModel.Instance.Play(SoundEnum.Button); }
			HideAndDestroyPanel();
			if (closeButtonDelegate == null) { return; }
			closeButtonDelegate(this);
		}

        /// <summary>
        /// Virtual, so subclasses can change how the panel closes; every close path in this class
        /// goes through it.
        /// </summary>
        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }
	}
}
