/*
 * Plays stage-switch animations by firing the animator trigger named after each enum value. It
 * remembers that animation so AnimationCompleted can pass it to AnimationCompleteDelegate.
 * UpdateLanguage polls every 0.1 s until the graduation text is active before localizing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
	public class StageSwitchController : MonoBehaviour
	{
		public System.Action<StageSwitchAnimation> AnimationCompleteDelegate;
		public MeshText GraduationText;
		private Animator m_animator;
		private StageSwitchAnimation m_currentAnimation;

		void Awake()
		{
			m_animator = GetComponent<Animator>();
		}

		public void PlayAnimation(StageSwitchAnimation animation)
		{	
			m_animator.SetTrigger(animation.ToString());
			m_currentAnimation = animation;
		}

		public void AnimationCompleted()
		{
			AnimationCompleteDelegate(m_currentAnimation);
		}

		public void UpdateLanguage()
		{
			StartCoroutine(UpdateLanguageWhenTextEnabled());
		}

		IEnumerator UpdateLanguageWhenTextEnabled() {
			while (!GraduationText.isActiveAndEnabled) {
				yield return new WaitForSeconds(0.1f);
			}
			Singleton<LocalizationModel>.Instance.LocalizeMeshText(GraduationText);
		}

		void OnDestroy()
		{
			LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
		}
	}
}
