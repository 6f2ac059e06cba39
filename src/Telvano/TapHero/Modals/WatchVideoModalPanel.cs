/*
 * Offers a reward in return for watching a video. SetReward chooses which images show and fills
 * the description from a localized template keyed by the power-up ID. YesButtonPressed starts
 * LoadAndDestroy, which adds loading dots each real-time second while the static PlayingVideo is
 * true and destroys the panel once it turns false. It then hands the panel to yesButtonDelegate.
 * m_Loading blocks both buttons once the yes callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class WatchVideoModalPanel : ModalPanel
    {
        public bool PlayClickSound = true;
        public bool PressButtonDestroyPanel = true;
        /// <summary>
        /// This flag is static, so every instance shares it. Nothing in this class sets it to
        /// false, so the wait in LoadAndDestroy ends only when other code clears it.
        /// </summary>
        public static bool PlayingVideo;

        public Action<ModalPanel> yesButtonDelegate;
        public Action<ModalPanel> closeButtonDelegate;

        public MeshText Title;
        public MeshText RewardName;
        public MeshText RewardDescription;
        public MeshText WatchButtonText;
        public MeshText LoadingText;

        public GameObject ImageDrone;
        public GameObject ImageGoblin;
        public GameObject ImageSkill;
        public GameObject ImageDiamond;
        public GameObject ImageGold;

        public GameObject ImageLoading;

        /// <summary>
        /// Set after yesButtonDelegate runs. While it is true, both YesButtonPressed and
        /// SmallClosePressed do nothing.
        /// </summary>
        bool m_Loading;

        bool m_WatchingVideo;
        /// <summary>
        /// Counts the " ." suffixes added so far, from 0 to 3, before the text is reset.
        /// </summary>
        int m_LoadingDots;

        public void SetTitle(string title)
        {
            Title.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString(title);
        }

        public void SetReward(PowerUpInfo powerUp)
        {
            // The key is "REWARD_" plus the ID name plus "_DESC". Each case fills its {0}
            // placeholder with a different value.
            string strmsg = Singleton<LocalizationModel>.Instance.GetLocalizedString("REWARD_" + powerUp.PowerUpID.ToString() + "_DESC");            
            switch (powerUp.PowerUpID)
            {
                case PowerUpID.RewardFingerOfGod:
                    ImageDrone.SetActive(false);
                    ImageGoblin.SetActive(true);
                    ImageSkill.SetActive(true);
                    ImageGold.SetActive(false);
                    ImageDiamond.SetActive(false);

                    double time = 0;                        

                    // The skill at SkillID must be an ActiveSkillInfo, or the cast below throws
                    // InvalidCastException. The active time is floored, so 30.7 shows as 30.
                    SkillInfo skillInfo = Singleton<SkillModel>.Instance.AllSkillInfo[powerUp.SkillID];

                    time = Math.Floor(((ActiveSkillInfo)skillInfo).GetActiveTime());
                    RewardDescription.Text = string.Format(strmsg, time);
                    break;

                case PowerUpID.RewardGoldMonster:
                    ImageDrone.SetActive(true);
                    ImageGoblin.SetActive(false);
                    ImageGold.SetActive(true);
                    ImageSkill.SetActive(false);
                    ImageDiamond.SetActive(false);

                    // The gold reward is multiplied by UIMultiplier before shortening, as the
                    // other gold displays are.
                    double reward = Singleton<PowerUpModel>.Instance.GetRewardGoldBonus(powerUp);
                    RewardDescription.Text = string.Format(strmsg, Utils.ShowDoubleInShortString(reward * GameVarsModel.UIMultiplier));
                    break;

                case PowerUpID.RewardExtraDiamond:
                    ImageDrone.SetActive(true);
                    ImageGoblin.SetActive(false);
                    ImageDiamond.SetActive(true);
                    ImageSkill.SetActive(false);
                    ImageGold.SetActive(false);

                    RewardDescription.Text = string.Format(strmsg, powerUp.Magnitude);
                    break;

                case PowerUpID.FTUEReward:
                    ImageDrone.SetActive(true);
                    ImageGoblin.SetActive(false);
                    ImageDiamond.SetActive(true);
                    ImageSkill.SetActive(false);
                    ImageGold.SetActive(false);

                    RewardDescription.Text = string.Format(strmsg, powerUp.Magnitude);
                    break;
            }         
            
            Title.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("GETREWARD");
            RewardName.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("REWARD_" + powerUp.PowerUpID.ToString());
            WatchButtonText.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("WATCH");
            LoadingText.ForceText = Singleton<LocalizationModel>.Instance.GetLocalizedString("LOADING");
        }

        public void YesButtonPressed()
        {
            if (!m_Loading)
            {
                if (PlayClickSound)
                {
                    SoundModel.Instance.Play(SoundEnum.Button);
                }

                if (PressButtonDestroyPanel)
                {
                    // Started before the delegate check, so the panel still closes after the video
                    // even when no delegate is set.
                    StartCoroutine(LoadAndDestroy());
                }

                // With no delegate, the method returns before m_Loading is set, so the button
                // stays usable.
                if (yesButtonDelegate == null)
                {
                    return;
                }

                yesButtonDelegate(this);
                m_Loading = true;
            }
        }

        public void SmallClosePressed()
        {
            if (!m_Loading)
            {
                if (PlayClickSound)
                {
                    SoundModel.Instance.Play(SoundEnum.Button);
                }
                HideAndDestroyPanel();
                closeButtonDelegate?.Invoke(this);
            }
        }

        IEnumerator LoadAndDestroy()
        {
            m_WatchingVideo = true;
            PlayingVideo = true;

            ImageLoading.gameObject.SetActive(true);

            while (PlayingVideo)
            {
                // Real-time waiting keeps the dots updating even when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(1);
                UpdateLoadingText();
            }

            HideAndDestroyPanel();
        }

        void UpdateLoadingText()
        {
            // The text cycles through "LOADING" and then one, two and three " ." suffixes before
            // resetting, so one full cycle takes four seconds.
            if (m_LoadingDots < 3)
            {
                LoadingText.Text += " .";
                m_LoadingDots++;
            }
            else
            {
                LoadingText.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("LOADING");
                m_LoadingDots = 0;
            }
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }
    }
}
