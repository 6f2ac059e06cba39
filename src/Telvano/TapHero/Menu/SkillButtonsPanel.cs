using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    /// <summary>
    /// The buttons of the player's active skills on the game screen: pressing one puts its skill in use.
    /// </summary>
    public class SkillButtonsPanel : Singleton<SkillButtonsPanel>
    {
        #region PRIVATE_FIELDS

        private bool m_skillsEnabled = true;

        #endregion

        #region PUBLIC_METHODS

        /// <summary>
        /// The menu turns the skill buttons off while it isn't interactable (graduation, tutorial).
        /// </summary>
        public void EnableSkills(bool value)
        {
            m_skillsEnabled = value;
            foreach (Button button in GetComponentsInChildren<Button>(true))
            {
                button.interactable = value;
            }
        }

        /// <summary>
        /// Called by the skill buttons, the player's skills in order (0 is the first).
        /// </summary>
        public void ActivateSkill(int index)
        {
            if (!m_skillsEnabled)
                return;

            int skillID = ActiveSkillID.Click + index;
            if (Singleton<PlayerModel>.Instance.ActivateActiveSkill(skillID))
            {
                SoundModel.Instance.Play(SoundEnum.Button);
            }
            else
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
            }
        }

        #endregion
    }
}
