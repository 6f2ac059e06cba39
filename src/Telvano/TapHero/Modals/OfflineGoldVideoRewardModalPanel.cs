/*
 * Welcomes the player back with the gold earned while offline and offers two ways to take it:
 * collect the plain amount, or watch a rewarded video for the bonused amount. A press on either
 * button sets m_AlreadyPressed. This blocks further presses until a video cancel or error resets
 * it. A plain collect zeroes UncollectedGold, pays m_goldToEarn through the gold power-up and
 * destroys the panel. The video path disables both buttons and shows a loader while AdsManager
 * plays the ad. On success it pays m_goldBonused and destroys the panel. On cancel or error it
 * restores the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Telvano.Ads;

namespace Telvano.TapHero
{
	public class OfflineGoldVideoRewardModalPanel : ModalPanel {
	
		public bool PlayClickSound = true;

		public MeshText WelcomeBack;
		public MeshText OfflineTime;
		public MeshText Description;
		public MeshText OfflineEarnings;
		public MeshText CollectButtonText;
		public MeshText WatchVideoButtonText;
		public MeshText By2Text;
		public MeshText GoldToEarn;
		public MeshText GoldBonused;

		public GameObject GetBosnusIcon;
		public GameObject GetBonusText;
		public GameObject LoadingIcon;
		public GameObject LoadingText;

		public Transform GoldSpawnPosition;

		public Transform CollectButton;
		public Transform WatchVideoButton;
		private double m_goldToEarn;
		private double m_goldBonused;
		/// <summary>
		/// Guards against a second press of either button; only VideoCancelled and VideoError clear
		/// it.
		/// </summary>
		private bool m_AlreadyPressed;
		/// <summary>
		/// Set after a successful video so that a later cancel callback does not re-enable the
		/// buttons.
		/// </summary>
		private bool m_videoSuccess;
		private double m_offlineTime;

		#region Public methods
		public void InitPanel(double gold, double goldbonused, double offlineTime)
		{
			m_goldToEarn = gold;
			m_goldBonused = goldbonused;
			m_offlineTime = offlineTime;
				
			SetLanguage ();
		}
			
		public void SetLanguage()
		{
			LocalizationModel.Instance.LocalizeMeshText (WelcomeBack);
			LocalizationModel.Instance.LocalizeMeshText (Description);
			LocalizationModel.Instance.LocalizeMeshText (OfflineEarnings);
			LocalizationModel.Instance.LocalizeMeshText (CollectButtonText);
			LocalizationModel.Instance.LocalizeMeshText (WatchVideoButtonText);
			// Displayed amounts are scaled by UIMultiplier, while the collect methods pay the
			// unscaled m_goldToEarn and m_goldBonused.
			GoldToEarn.Text = Utils.ShowDoubleInShortString(m_goldToEarn * GameVarsModel.UIMultiplier);
			GoldBonused.Text = Utils.ShowDoubleInShortString(m_goldBonused * GameVarsModel.UIMultiplier);
			// TIME_OFFLINE is used as a format string whose first placeholder receives the
			// formatted offline duration.
			OfflineTime.Text = string.Format (LocalizationModel.Instance.GetLocalizedString("TIME_OFFLINE"), Utils.ShowTimeSpan (m_offlineTime));

		}
			
		public void ClosePressed()
		{
			if (!m_AlreadyPressed)
			{
				if (PlayClickSound)
				{
					SoundModel.Instance.Play (SoundEnum.Button);
				}
				m_AlreadyPressed = true;
				CollectOfflineGold ();
			}
		}

		public void WatchVideoPressed()
		{
			if (!m_AlreadyPressed)
			{
				if (PlayClickSound)
				{
					SoundModel.Instance.Play (SoundEnum.Button);
				}
				m_AlreadyPressed = true;

				// Both buttons are disabled and the loader shown while the ad runs, so no plain
				// collect can happen during the video.
				WatchVideoButton.GetComponent<Button> ().interactable = false;
				CollectButton.GetComponent<Button> ().interactable = false;
				WatchVideoButton.GetComponent<Animator> ().SetTrigger ("Disabled");

				GetBosnusIcon.SetActive (false);
				GetBonusText.SetActive (false);
				LoadingIcon.SetActive (true);
				LoadingText.SetActive (true);

				// The three callbacks handle the outcome: success pays the bonus, while cancel and
				// error restore the buttons and the bonus label.
				AdsManager.Instance.RewardedVideo (VideoWatchedSuccesfully, VideoCancelled, VideoError);
			}
			
		}
		#endregion

		#region Listen Video. 

		void VideoWatchedSuccesfully()
		{
			LoadingIcon.SetActive (false);
			LoadingText.SetActive (false);

			// Collecting destroys the panel, which Unity defers to the end of the frame, so the UI
			// changes below only affect a panel that is about to disappear.
			CollectBonusedOfflineGold ();

			m_videoSuccess = true;
			WatchVideoButton.GetComponent<Button> ().interactable = false;
			CollectButton.GetComponent<Button> ().interactable = false;
			WatchVideoButton.GetComponent<Animator> ().SetTrigger ("Disabled");

			GetBosnusIcon.SetActive (false);
			GetBonusText.SetActive (false);
			//We will use the offline gold method to get loot from videos, only changing the amount and delete the lootinablelock (offline)
		}

		void VideoCancelled()
		{
			if (!m_videoSuccess)
			{
				m_AlreadyPressed = false;
				WatchVideoButton.GetComponent<Button> ().interactable = true;
				CollectButton.GetComponent<Button> ().interactable = true;
				WatchVideoButton.GetComponent<Animator> ().SetTrigger ("Normal");

				GetBosnusIcon.SetActive (true);
				GetBonusText.SetActive (true);
				LoadingIcon.SetActive (false);
				LoadingText.SetActive (false);
			}
		}

		void VideoError()
		{
			// Unlike VideoCancelled, this restores the buttons without checking m_videoSuccess.
			m_AlreadyPressed = false;
			WatchVideoButton.GetComponent<Button> ().interactable = true;
			CollectButton.GetComponent<Button> ().interactable = true;
			WatchVideoButton.GetComponent<Animator> ().SetTrigger ("Normal");
			
			GetBosnusIcon.SetActive (true);
			GetBonusText.SetActive (true);
			LoadingIcon.SetActive (false);
			LoadingText.SetActive (false);
		}
		#endregion

		#region Privates methods
		void CollectBonusedOfflineGold()
		{
			GoldSpawnPosition = WatchVideoButton;
			// The bonus is paid from the video button's position with 30 gold particles, twice the
			// 15 used by the plain collect.
			int particles = 30;
			//Don't give bonus
			Singleton<PlayerModel>.Instance.UncollectedGold = 0;
			//We will use the offline gold method to get loot from videos, only changing the amount and delete the lootinablelock (offline)
			Singleton<PowerUpModel>.Instance.UseGoldPowerUp (m_goldBonused, GoldSpawnPosition.position, particles, true);
			this.HideAndDestroyPanel ();
		}

		void CollectOfflineGold()
		{
			GoldSpawnPosition = CollectButton;
			int particles = 15;
			//Don't give bonus
			Singleton<PlayerModel>.Instance.UncollectedGold = 0;
			// UncollectedGold is zeroed first, then m_goldToEarn is paid through the gold power-up
			// with particles spawning at the collect button, and the panel destroys itself.
			Singleton<PowerUpModel>.Instance.UseGoldPowerUp (m_goldToEarn, GoldSpawnPosition.position, particles, true);
			this.HideAndDestroyPanel ();
		}
		#endregion

		protected  virtual void HideAndDestroyPanel()
		{
			Destroy ();
		}
	}
}
