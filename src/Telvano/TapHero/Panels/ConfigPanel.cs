/*
 * Drives a settings panel that slides in from the left and back out, moving a camera slider and
 * the tap meter bar along with it. Slider and language handlers forward values to the settings and
 * localization singletons and play a button click. Labels are refreshed when the language-changed
 * event fires. Start subscribes to that event and hides the panel, and Initialize must run before
 * any Set* handler plays its click. Show and Hide share one busy flag, so a call made while a
 * slide is still running is dropped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace Telvano.TapHero {
	public class ConfigPanel : MonoBehaviour {
		public MeshText Title;
		public MeshText Music;
		public MeshText Sound;
		public MeshText Quality;
		public MeshText Language;
		public MeshText LanguageLabel;
		public MeshText PlayFabID;
		public MeshText Version;
		public MeshText Ranking;
		public Image FlagImage;
		public Slider MusicSlider;
		public Slider SoundSlider;
		public Slider QualitySlider;

		[Header("Camera Slide Test")]
		public RectTransform Canvas;
		public Transform CameraSlider;
		public RectTransform TapMetterBar;

		/// <summary>
		/// True while a Show or Hide tween runs; it is cleared only in the tween's completion
		/// callback.
		/// </summary>
		bool m_animating;
		RectTransform m_rectTransform;

		/// <summary>
		/// Stays false until Initialize runs, so any Set* handler called before then changes the
		/// setting without a click sound.
		/// </summary>
		bool m_PlaySoundButton;
		/// <summary>
		/// The event handler is added before the object is deactivated, so labels still update
		/// while the panel is hidden.
		/// </summary>
		void Start() {
			LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
			m_rectTransform = GetComponent<RectTransform>();
			gameObject.SetActive(false);
		}

		private void OnDestroy() {
			LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
		}

		/// <summary>
		/// UpdateUI writes the slider values before the click flag is turned on, so those writes
		/// make no click.
		/// </summary>
		public void Initialize() {
			UpdateUI();
			UpdateLanguage();
			UpdateFlag();
			m_PlaySoundButton = true;
		}

		public void Show() {
			if(m_animating == false) {
				m_animating = true;
				gameObject.SetActive(true);


				// The expression reduces to half the panel width. With a canvas 1080 wide and
				// anchorMax.x 0.8, panelWidth is 864 and metterPosition is 108 - 540 + 864 = 432.
				float panelWidth = Canvas.sizeDelta.x * m_rectTransform.anchorMax.x;
				float metterPosition = (Canvas.sizeDelta.x - panelWidth) / 2 - Canvas.sizeDelta.x / 2 + panelWidth;
						
				// The value runs from -1 to 0. The panel moves from -panelWidth to 0, the camera
				// slider from x 0 to -2, and the tap meter from 0 to metterPosition.
				LeanTween.value(-1f, 0f, 0.2f).setOnUpdate((value) => {
					m_rectTransform.anchoredPosition = new Vector2(value * panelWidth, 0);
					CameraSlider.transform.localPosition = new Vector3((1f + value) * -2f, 0, 0);

					Vector3 newPosition = TapMetterBar.localPosition;
					newPosition.x = (1 + value) * metterPosition;
					TapMetterBar.localPosition = newPosition;
				}).setOnComplete(() => {
					m_animating = false;
				}).setEaseOutQuad();

				SoundModel.Instance.Play(SoundEnum.PanelIn);
			}
		}

		/// <summary>
		/// Hide replays Show's tween in reverse, from 0 to -1, so every object returns to where
		/// Show started it. Passing mute skips only the PanelOut sound.
		/// </summary>
		public void Hide(bool mute = false) {
			if(m_animating == false) {
				m_animating = true;
				// The object must be active for the tween to show any movement. It is switched off
				// only once the slide ends.
				gameObject.SetActive(true);


				float panelWidth = Canvas.sizeDelta.x * m_rectTransform.anchorMax.x;
				float metterPosition = (Canvas.sizeDelta.x - panelWidth) / 2 - Canvas.sizeDelta.x / 2 + panelWidth;
				LeanTween.value(0f, -1f, 0.2f).setOnUpdate((value) => {
					m_rectTransform.anchoredPosition = new Vector2(value * panelWidth, 0);
					CameraSlider.transform.localPosition = new Vector3((1f + value) * -2f, 0, 0);

					Vector3 newPosition = TapMetterBar.localPosition;
					newPosition.x = (1 + value) * metterPosition;
					TapMetterBar.localPosition = newPosition;
				}).setOnComplete(() => {
					m_animating = false;
					gameObject.SetActive(false);
				}).setEaseOutQuad();

				if(mute == false) {
					SoundModel.Instance.Play(SoundEnum.PanelOut);
				}	
			}
		}

		private void UpdateUI() {
			MusicSlider.value = Singleton<SettingsModel>.Instance.Info.MusicVolume;
			SoundSlider.value = Singleton<SettingsModel>.Instance.Info.SoundVolume;
			QualitySlider.value = Singleton<SettingsModel>.Instance.Info.Quality;
			PlayFabID.Text = RenmeNex.PlayfabManager.Instance.PlayfabId;
			Version.Text = "v" + Application.version;
		}

		private void UpdateLanguage() {
			Title.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(Title.Localization);
			Music.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(Music.Localization);
			Sound.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(Sound.Localization);
			Quality.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(Quality.Localization);
			Language.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(Language.Localization);
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(Ranking);
			LanguageLabel.Text = Singleton<LocalizationModel>.Instance.CurrentLanguage.ToString();
		}

		public void SetMusicVolume(float amount) {
			Singleton<SettingsModel>.Instance.SetMusicVolume(amount);
			if(m_PlaySoundButton) {
				SoundModel.Instance.Play(SoundEnum.Button);
			}
		}

		public void SetSoundVolume(float amount) {
			Singleton<SettingsModel>.Instance.SetSoundVolume(amount);
			if(m_PlaySoundButton) {
				SoundModel.Instance.Play(SoundEnum.Button);
			}
		}

		/// <summary>
		/// The float is cast to int by truncation, so 2.7 becomes quality level 2.
		/// </summary>
		public void SetQuality(float amount) {
			SettingsModel.Instance.SetQuality((int)amount);
			if(m_PlaySoundButton) {
				SoundModel.Instance.Play(SoundEnum.Button);
			}
		}

		public void SetLanguage(Language language) {
			LocalizationModel.Instance.SetLanguage(language);
			if(m_PlaySoundButton) {
				SoundModel.Instance.Play(SoundEnum.Button);
			}
		}

		/// <summary>
		/// This overload changes nothing and only plays the click, subject to the Initialize flag.
		/// </summary>
		public void SetLanguage() {
			if(m_PlaySoundButton) {
				SoundModel.Instance.Play(SoundEnum.Button);
			}
		}

		/// <summary>
		/// The label and flag are set here directly and the click always plays, without checking
		/// the Initialize flag.
		/// </summary>
		public void NextLanguage() {
			LocalizationModel.Instance.SetNextLanguage();
			LanguageLabel.Text = LocalizationModel.Instance.CurrentLanguage.ToString();
			SoundModel.Instance.Play(SoundEnum.Button);
			UpdateFlag();
		}

		public void PrevLanguage() {
			LocalizationModel.Instance.SetPrevLanguage();
			LanguageLabel.Text = LocalizationModel.Instance.CurrentLanguage.ToString();
			SoundModel.Instance.Play(SoundEnum.Button);
			UpdateFlag();
		}

		private void UpdateFlag() {
			// The sprite path is "Sprites/" plus the language enum's name. If no such sprite
			// exists, Resources.Load returns null and the flag image is cleared.
			FlagImage.sprite = Resources.Load<Sprite>("Sprites/" + LocalizationModel.Instance.CurrentLanguage.ToString());
		}

		public void ShowRanking() {
			Singleton<ModalPanelModel>.Instance.CreateRankingModalPanel();
		}

        public void ShowDiscord() {
            Application.OpenURL("https://chat.example/invite");
        }
	}	
}
