/*
 * Shows a maintenance notice that stops any running loader. Its description gives the remaining
 * time in minutes or a generic text. Quit plays a click, asks the application to quit and destroys
 * the panel. OK plays a click and reports a recovered connection to PlayfabManager.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeNex;

namespace Telvano.TapHero
{
	public class MaintenanceModalPanel : ModalPanel {

		public bool PlayClickSound = true;

		public MeshText Title;
		public MeshText Description;
		public MeshText Quit;

		public Button ContinueButton;

		private float m_RemainingTime;

		#region Public methods

		public void InitPanel(float remainingTime)
		{
			//We stop the loader image if it is loading
			if (Loader.Instance != null)
			{
				Loader.Instance.StopLoading ();
			}
			m_RemainingTime = remainingTime;
			UpdateLanguage ();
		}

		private string GetDescriptionTime()
		{
			string descriptionTime = string.Empty;
			if (m_RemainingTime >= 0)
			{
				// Seconds are converted to whole minutes plus one, so 0 seconds shows 1, 119
				// seconds shows 2 and 120 seconds shows 3; a negative time selects the undefined
				// text instead.
				int remainingTimeToMinutes = ((int)m_RemainingTime / 60) + 1;
				descriptionTime = string.Format(LocalizationModel.Instance.GetLocalizedString ("MAINTENANCE_DESCRIPTION"), remainingTimeToMinutes);
			}
			else
				{
					descriptionTime = LocalizationModel.Instance.GetLocalizedString ("MAINTENANCE_DESCRIPTION_UNDEFINED");
				}
			return descriptionTime;
		}

		public void Close()
		{
			if (PlayClickSound)
			{
				SoundModel.Instance.Play (SoundEnum.Button, false);
			}
            // Application.Quit has no effect in the editor, so the following Destroy still removes
            // the panel there.
            Application.Quit ();            
            Destroy();
		}

		public void OK()
		{
			if (PlayClickSound)
			{
				SoundModel.Instance.Play (SoundEnum.Button, false);
			}
		
			// This handler does not destroy the panel itself.
			PlayfabManager.Instance.OnConnectionRecovered();
		}
		#endregion

		protected override void UpdateLanguage ()
		{
			base.UpdateLanguage ();
			LocalizationModel.Instance.LocalizeMeshText (Title);
			LocalizationModel.Instance.LocalizeMeshText (Quit);
			Description.Text = GetDescriptionTime ();
		}
	}
}
