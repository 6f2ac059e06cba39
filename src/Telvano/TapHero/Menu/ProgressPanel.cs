using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    /// <summary>
    /// The stage progress bar's buttons: attack the boss, or skip its fight and stay farming the stage.
    /// </summary>
    public class ProgressPanel : Singleton<ProgressPanel>
    {
        #region PUBLIC_FIELDS

        public Button AttackButton;
        public Button SkipButton;

        #endregion

        #region PUBLIC_METHODS

        public void SetAttackSkipButtonsInteractable(bool value)
        {
            AttackButton.interactable = value;
            SkipButton.interactable = value;
        }

        /// <summary>
        /// Called by the attack button: advancing again, the boss comes at once if the wave is done.
        /// </summary>
        public void AttackPressed()
        {
            StageModel stageModel = Singleton<StageModel>.Instance;
            Singleton<GameModel>.Instance.SetOptionsAutoAdvance(true);
            if (stageModel.WaveComplete && !stageModel.IsBossOn())
            {
                stageModel.SetNextSpawnIsBoss(true);
                stageModel.ClearCurrentEnemy();
                stageModel.RespawnEnemy();
            }
            SoundModel.Instance.Play(SoundEnum.Button);
        }

        /// <summary>
        /// Called by the skip button.
        /// </summary>
        public void SkipPressed()
        {
            Singleton<StageModel>.Instance.CancelBossBattle();
            SoundModel.Instance.Play(SoundEnum.Button);
        }

        #endregion
    }
}
