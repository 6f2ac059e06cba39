/*
 * A privacy-policy modal. InitPanel localizes its four texts, and OpenURL opens the policy page in
 * the browser. OK records the acceptance in GameModel, makes sure the player has a name, then
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
	/// <summary>
	/// Please call InitPanel just after instantiating panel.
	/// </summary>
	public class AgreementModalPanel : ModalPanel
	{
		public MeshText Title = null;
		public MeshText Description = null;
		public MeshText Url = null;
		public MeshText Ok = null;

        public void InitPanel()
		{
			UpdateLanguage();
		}			

		public void OKPressed()
		{
            // Acceptance is recorded before the name check, and both happen before the panel is
            // destroyed.
            SoundModel.Instance.Play(SoundEnum.Button);
			Singleton<GameModel>.Instance.AcceptPolicyPrivacy();
            Singleton<PlayerController>.Instance.ChangePlayerNameIfEmpty();
            Destroy();
		}

        public void OpenURL()
        {
            Application.OpenURL("http://games.example/privacy/");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Localizes each of the four MeshText fields through LocalizationModel; this class calls
        /// it only from InitPanel.
        /// </summary>
        protected override void UpdateLanguage()
		{
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(Title);
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(Description);
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(Url);
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(Ok);
		}
	}
}
