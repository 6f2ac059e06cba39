/*
 * Plays gameplay sounds in response to GameController events: the level music once the game has
 * loaded, and a death sound whenever an enemy dies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    /// <summary>
    /// This class takes care of playing the sounds during the gameplay.
    /// </summary>
    public class SoundController : Singleton<SoundController>
    {
        /// <summary>
        /// Subscribes to the events here and unsubscribes in OnDestroy, so a destroyed instance
        /// leaves no handlers behind.
        /// </summary>
        private void Awake()
        {
            GameController.GameLoadedDelegate += GameLoadedHandler;
            GameController.EnemyDeadDelegate += EnemyDeadHandler;
        }

        private void OnDestroy()
        {
            GameController.GameLoadedDelegate -= GameLoadedHandler;
            GameController.EnemyDeadDelegate -= EnemyDeadHandler;
        }

        private void GameLoadedHandler()
        {
            SoundModel.Instance.Play(SoundEnum.LevelMusic);
        }

        /// <summary>
        /// Bosses get BossDeath and other enemies get MonsterDeath, each a random pick from its
        /// clip array.
        /// </summary>
        private void EnemyDeadHandler(EnemyInfo enemy)
        {
            if (enemy.IsBoss)
                SoundModel.Instance.Play(SoundEnum.BossDeath, true);
            else
                SoundModel.Instance.Play(SoundEnum.MonsterDeath, true);
        }
    }
}
