/*
 * Shows a localized notice after a lost boss fight; its single OK button plays a click and
 * destroys the panel.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class LossFightBossPanel : ModalPanel {
		public MeshText Title;
		public MeshText Description;
		public MeshText OkLabel;

		protected override void Start ()
		{
			base.Start ();
			// Subscribed in Start and removed in OnDestroy, so the three texts re-localize
			// whenever the language changes while the panel is open.
			LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
		}
		protected override void OnDestroy ()
		{
			LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
		}

		public void InitPanel()
		{
			UpdateLanguage ();
		}

		public void OkButtonPressed()
		{
			SoundModel.Instance.Play (SoundEnum.Button, false);
			this.HideAndDestroyPanel ();
		}

		protected  virtual void HideAndDestroyPanel()
		{
			Destroy ();
		}
		protected override void UpdateLanguage ()
		{
			base.UpdateLanguage ();
			LocalizationModel.Instance.LocalizeMeshText (Title);
			LocalizationModel.Instance.LocalizeMeshText (OkLabel);
			LocalizationModel.Instance.LocalizeMeshText (Description);
		}
	}
}
