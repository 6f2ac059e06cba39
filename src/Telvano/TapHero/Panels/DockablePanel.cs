/*
 * Serves as the base for bottom-docked panels that slide up from an off-screen y of -200 to a
 * normal or maximized height. The background is resized to follow the panel on every tween frame.
 * Subclasses supply the subpanel for each option ID, the default option and the FTUE check.
 * SwitchPanelWithAnimation swaps the visible subpanel, either by collapsing the old one and
 * growing the new one or by sliding them horizontally. It then rebuilds the bonus and subtitle
 * headers through UpdateLanguage. The dock/hide busy flag and the current-panel reference are
 * static, so they are shared by every dockable panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

namespace Telvano.TapHero {
	public abstract class DockablePanel : MonoBehaviour {

		public RectTransform Background;

		public RectTransform m_CurrentSubPanelRect;
		private Panel m_CurrentSubPanel;

		public MeshText CurrentPanelTitle;

		public MeshText CurrentBonus;

		public MeshText CurrentSubPanelTitle;

		public MeshText CurrentSubPanelValue;

		public GameObject MiniMaxButtonUp;

		public GameObject MiniMaxButtonDown;

		/// <summary>
		/// Set when a dock tween completes and cleared when a hide tween completes, so it is null
		/// while a panel is sliding.
		/// </summary>
		public static DockablePanel CurrentDockablePanel = null;

		protected bool m_maximized = false;
		/// <summary>
		/// Static, so a running dock or hide on any dockable panel blocks MovePanelToDock and
		/// HidePanel on all of them.
		/// </summary>
		private static bool m_animating = false;

		/// <summary>
		/// Target anchored y values. The maximized target also adds the height of
		/// HeroesController's UI rect.
		/// </summary>
		protected const int NORMAL_DOCK_POSITION = 924;
		protected const int MAXIMIZED_DOCK_POSITION = 1800;

		protected bool m_subSubPanelVisible = false; //Third panel v zozname

		protected bool m_subPanelVisible = false; //Second panel v zozname
		
		private RectTransform m_rectTransform;

		/// <summary>
		/// True from the start of a subpanel switch until the incoming subpanel's tween completes.
		/// </summary>
		protected bool m_PanelSwitching = false;

		void Awake() {
			LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
		}

		private void OnDestroy() {
			LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
		}

		protected void InitializeDocking() {
			m_rectTransform = GetComponent<RectTransform>();
			// Y = -200 is the hidden position; HidePanel tweens back to it.
			m_rectTransform.anchoredPosition = new Vector2(0, -200);
		}

		/// <summary>
		/// SetDefaultOption runs before MovePanelToDock, which calls RefreshButtonsAnimation on
		/// m_CurrentSubPanel. That field is assigned only in SwitchPanelWithAnimation, so a
		/// subpanel must be chosen first.
		/// </summary>
		public void ShowPanel() {
			m_maximized = false;
			SetDefaultOption();
			UpdateMiniMaxButton();
			MovePanelToDock();
			SoundModel.Instance.Play(SoundEnum.PanelIn);
			TapButton.Instance.Resize(true);
			CheckFTUE();
		}

		/// <summary>
		/// The same PanelOut sound plays in both directions. The tap button is disabled while
		/// maximized.
		/// </summary>
		public void SwitchMaximize() {
			m_maximized = !m_maximized;
			SoundModel.Instance.Play(SoundEnum.PanelOut);
			MovePanelToDock();
			TapButton.Instance.Enabled(!m_maximized);
			UpdateMiniMaxButton();
		}

		private void UpdateMiniMaxButton() {
			MiniMaxButtonDown.SetActive(m_maximized);
			MiniMaxButtonUp.SetActive(!m_maximized);
		}

        /// <summary>
        /// The callback runs only when the hide tween actually starts and then completes. If
        /// another dock tween is busy, the panel stays put and the callback is never called.
        /// </summary>
        public void HidePanel(Action callback = null)
        {
            if (!m_animating) {
                m_animating = true;
                float startingPosition = m_rectTransform.anchoredPosition.y;
                LeanTween.value(startingPosition, -200, 0.2f).setOnUpdate((value) => {
                    m_rectTransform.anchoredPosition = new Vector2(0, value);
                    ResizePanelToAnchor();
                }).setOnComplete(() => {
                    gameObject.SetActive(false);
                    m_animating = false;
                    CurrentDockablePanel = null;
                    callback?.Invoke();
                    
                }).setEaseOutQuad();
            }

            // These run even when the guard skipped the tween, so the tap button is always
            // restored.
            TapButton.Instance.Resize(false);
            TapButton.Instance.Enabled(true);
        }


        protected abstract void CheckFTUE();
		public void MovePanelToDock() {
			if(m_animating == false) {
				m_animating = true;
				gameObject.SetActive(true);
				m_CurrentSubPanel.RefreshButtonsAnimation();

                float startingPosition = m_rectTransform.anchoredPosition.y;
                // For example, with a UI rect 200 tall the maximized target is 2000; otherwise it
                // is 924.
                float size = MAXIMIZED_DOCK_POSITION + HeroesController.Instance.UI.sizeDelta.y;
                LeanTween.value(startingPosition, m_maximized ? size : NORMAL_DOCK_POSITION, 0.2f).setOnUpdate((value) => {
					m_rectTransform.anchoredPosition = new Vector2(0, value);
					ResizePanelToAnchor();
				}).setOnComplete(() => {
					CurrentDockablePanel = this;
					m_animating = false;
				}).setEaseOutQuad();
			}
		}

        private void ResizePanelToAnchor()
        {
            // The background height follows the panel's y, less 148. At y 924 with background y 0
            // it is 776, and near the hidden position it is clamped to 0.
            float canvasSize = m_rectTransform.anchoredPosition.y + Background.anchoredPosition.y - 148;
            if (canvasSize < 0)
            {
                canvasSize = 0;
            }
            Background.sizeDelta = new Vector2(0, canvasSize);
        }

		private void FixForMultiplicatorBarsHiding() {
			// Each type is hidden only if the outgoing subpanel carries that component.
			if(m_CurrentSubPanelRect.GetComponent<PlayerPanel>()) {
				m_CurrentSubPanelRect.GetComponent<PlayerPanel>().Multiplicator.Hide();
			}

			if(m_CurrentSubPanelRect.GetComponent<AlliesPanel>()) {
				m_CurrentSubPanelRect.GetComponent<AlliesPanel>().Multiplicator.Hide();
			}	
		}

		/// <summary>
		/// The outgoing rect stays in m_CurrentSubPanelRect until the incoming tween completes. The
		/// horizontal branch reads it, so a slide needs an earlier subpanel.
		/// </summary>
		protected void SwitchPanelWithAnimation(bool changedMainMenu, int lastOptionID, int optionID, bool defaultPosition = false)
		{
			// Each visible header row adds -83, so the resting height offset is 0, -83 or -166.
			float titleHeights = 0;
			if (m_subPanelVisible) {
				titleHeights += -83f;
			}
			if (m_subSubPanelVisible) {
				titleHeights += -83f;
			}

			m_PanelSwitching = true;

			if(m_CurrentSubPanelRect != null) {
				FixForMultiplicatorBarsHiding();
				if(changedMainMenu) {
					// For a main-menu change, the old subpanel's height runs from the header
					// offset to its local y over 0.1s, and then it is deactivated.
					LeanTween.value(titleHeights, m_CurrentSubPanelRect.localPosition.y, 0.1f).setEaseOutQuad().setOnUpdate((value) => {
						m_CurrentSubPanelRect.sizeDelta = new Vector2(0, value);
					}).setOnComplete(() => {
						m_CurrentSubPanelRect.gameObject.SetActive(false);
					});
				} else {
						// Moving to an equal or lower option ID pushes the old panel right and
						// brings the new one in from the left. With Screen.width 1080, the old
						// panel goes 0 to 2160 and the new one -2160 to 0.
						float newValue = lastOptionID >= optionID ? Screen.width * 2 : -Screen.width * 2;
						float posY = m_CurrentSubPanelRect.localPosition.y;
						LeanTween.value(0, newValue, 0.2f).setOnUpdate((value) => {
							m_CurrentSubPanelRect.localPosition = new Vector2(value, posY);
							m_CurrentSubPanelRect.anchoredPosition = new Vector2(value, 0);
						}).setOnComplete(() => {
							m_CurrentSubPanelRect.gameObject.SetActive(false);
						});
				}
			}

			RectTransform nextSubPanel = GetSubpanelRectTransform(optionID);
			// Chosen before the header text is rebuilt, because UpdateLanguage reads BonusValue
			// from this field.
			m_CurrentSubPanel = nextSubPanel.GetComponent<Panel>(); // set current panel before the multiplier text!
			if (m_CurrentSubPanel.HasBonus)
			{
				CurrentBonus.Localization = m_CurrentSubPanel.BonusLocalization;
			} else
			{
				CurrentBonus.Localization = "";
				CurrentBonus.Text = "";
			}

			if (m_CurrentSubPanel.HasSubTitle && CurrentSubPanelValue != null)
			{
				CurrentSubPanelTitle.Localization = m_CurrentSubPanel.SubTitleLocalization;
				CurrentSubPanelValue.gameObject.SetActive(true);
			} else
			{
				if (CurrentSubPanelTitle != null)
				{
					CurrentSubPanelTitle.Localization = "";
				}
				if (CurrentSubPanelValue != null)
				{
					CurrentSubPanelValue.gameObject.SetActive(false);
				}
			}
			UpdateLanguage();

			nextSubPanel.gameObject.SetActive(true);
			nextSubPanel.gameObject.GetComponent<Panel>().RefreshButtonsAnimation();
			// SetParent keeps the world scale by default, so the local scale is reset to one after
			// reparenting.
			nextSubPanel.transform.SetParent(Background);
			nextSubPanel.transform.localScale = Vector3.one;
			nextSubPanel.anchoredPosition = new Vector2(0, 0);
			if(defaultPosition) {
				nextSubPanel.GetComponent<Panel>().DefaultContentPosition();
			}

			if(changedMainMenu) {
				// The new subpanel starts collapsed to minus the dock height. After a 0.1s delay,
				// so the old collapse finishes first, it grows to the header offset.
				float newValue = m_maximized ? -MAXIMIZED_DOCK_POSITION : -NORMAL_DOCK_POSITION;
				nextSubPanel.sizeDelta = new Vector2(0, newValue);

				LeanTween.value(newValue, titleHeights, 0.1f).setDelay(0.1f).setEaseOutQuad().setOnUpdate((value) => {
					nextSubPanel.sizeDelta = new Vector2(0, value);
				}).setOnComplete(() => {
						m_CurrentSubPanelRect = nextSubPanel;
						m_PanelSwitching = false;
					});
			} else {
				float newValue = lastOptionID >= optionID ? -Screen.width * 2 : Screen.width * 2;
				float posY = m_CurrentSubPanelRect.localPosition.y;
				nextSubPanel.localPosition = new Vector2(newValue, posY);
				nextSubPanel.anchoredPosition = new Vector2(newValue, 0);
				nextSubPanel.sizeDelta = new Vector2(0, titleHeights);
				LeanTween.value(newValue, 0, 0.2f).setOnUpdate((value) => {
					nextSubPanel.localPosition = new Vector2(value, posY);
					nextSubPanel.anchoredPosition = new Vector2(value, 0);
				}).setOnComplete(() => {
					m_CurrentSubPanelRect = nextSubPanel;
					m_PanelSwitching = false;
				});
			}
		}

        protected void DefaultContentPosition(int optionID) {
            RectTransform currentSubpanel = GetSubpanelRectTransform(optionID);
            currentSubpanel.GetComponent<Panel>().DefaultContentPosition();
        }

		protected abstract RectTransform GetSubpanelRectTransform(int suboptionID);
        protected abstract void SetDefaultOption();

		public void UpdateLanguage()
        {
			if (CurrentSubPanelTitle != null)
			{
				Singleton<LocalizationModel>.Instance.LocalizeMeshText(CurrentSubPanelTitle);
			}
			
			// Localization must be non-null here. An empty key blanks the text, and any other key
			// also reads m_CurrentSubPanel.BonusValue.
			if (CurrentBonus.Localization.Equals(""))
			{
				CurrentBonus.Text = "";
			} else if (CurrentBonus.Localization.Equals("DAMAGE_SHORT") || CurrentBonus.Localization.Equals("DPS_SHORT"))
            {
				CurrentBonus.Text = m_CurrentSubPanel.BonusValue + " " + Singleton<LocalizationModel>.Instance.GetLocalizedString(CurrentBonus.Localization);
			} else if (CurrentBonus.Localization.Equals("GIZMO_EFFECT_AllDamageBonus"))
            {
				CurrentBonus.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(CurrentBonus.Localization) + " " + m_CurrentSubPanel.BonusValue;
			}
			else 
            {
				// All other bonus keys show as the label, then " + ", the value and a percent
				// sign, for example "<label> + 5%".
				CurrentBonus.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(CurrentBonus.Localization) + " + " + m_CurrentSubPanel.BonusValue + "%";
			}
		}
	}
}
