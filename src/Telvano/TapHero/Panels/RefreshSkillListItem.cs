/*
 * Row that lets the player spend diamonds to end every active skill cooldown at once. The button
 * is enabled while the skill model reports a cost above zero; Update polls that cost twice a
 * second while a flag is set, and the flag is cleared once the cost reaches zero and set again
 * when a skill deactivates or a game loads.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class RefreshSkillListItem : PerkBaseListItem
    {
        #region Private Attributes
        private float m_nextUpdateTime;
        private bool m_needToUpdateUI = true;
        #endregion
        
        #region Unity Methods

        private void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            GameController.ActiveSkillDeactivatedDelegate += SkillDeactivated;
            GameController.GameLoadedDelegate += GameLoaded;
            UpdateLanguage();
            m_animator = Button.GetComponent<Animator>();
            BonusText.Text = string.Empty;
            
        }

        private void OnEnable()
        {
            // m_animator is assigned in Start, so an OnEnable that comes first skips the redraw.
            if(m_animator != null)
                UpdateUI();

        }

        private void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            GameController.ActiveSkillDeactivatedDelegate -= SkillDeactivated;
            GameController.GameLoadedDelegate -= GameLoaded;
        }

        private void Update()
        {
            // m_nextUpdateTime starts at 0, so the first frame redraws; after that at most one
            // check runs per 0.5 seconds.
            if (Time.time < m_nextUpdateTime)
                return;
            m_nextUpdateTime = Time.time + 0.5f;
            if (!m_needToUpdateUI)
                return;
            UpdateUI();
        }
        #endregion
        
        #region Handlers
        void SkillDeactivated(ActiveSkillInfo info)
        {
            m_needToUpdateUI = true;
        }

        void GameLoaded()
        {
            m_needToUpdateUI = true;
        }
        #endregion
        
        void UpdateLanguage()
        {
            LocalizationModel langSystem = LocalizationModel.Instance;
            Title.Text = langSystem.GetLocalizedString("PERK_FLASHFORWARD");
            ButtonText.Text = langSystem.GetLocalizedString("PERK_FLASHFORWARD");
            Description.Text = langSystem.GetLocalizedString("PERK_FLASHFORWARD_DESCRIPTION");
        }
        
        /// <summary>
        /// Method activated when player presses the button.
        /// </summary>
        protected override void ButtonAction()
        {
            // With a cost of 0 nothing is charged and only the UI is redrawn.
            int endCostDiamond = SkillModel.Instance.GetEndCDDiamondCost();
            if (endCostDiamond > 0)
            {
                if (PlayerModel.Instance.CheckIfEnoughDiamond(endCostDiamond, "SkillCD."))
                {
                    // Diamonds are deducted and the spend is logged before cooldowns end; with too
                    // few diamonds only the error sound plays.
                    PlayerModel.Instance.AddDiamond(-endCostDiamond);
                    PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", -endCostDiamond, "FlashForward");
                    SkillModel.Instance.EndAllActiveSkillCD();
                    SoundModel.Instance.Play(SoundEnum.Button);
                }
                else
                {
                    SoundModel.Instance.Play(SoundEnum.UIError);
                }
            }
            UpdateUI();
        }
        
        /// <summary>
        /// Updates the UI.
        /// </summary>
        void UpdateUI()
        {
            int endCostDiamond = SkillModel.Instance.GetEndCDDiamondCost();

            ButtonPrice.Text = endCostDiamond.ToString();

            // Cost 0 disables the button and stops polling until SkillDeactivated or GameLoaded
            // sets the flag again, while e.g. cost 15 keeps the button live.
            if(endCostDiamond > 0)
            {
                Button.interactable = true;
                m_animator.SetTrigger("Normal");
            }
            else
            {
                Button.interactable = false;
                m_needToUpdateUI = false;
                m_animator.SetTrigger("Disabled");
            }


            

            
        }
    }
}
