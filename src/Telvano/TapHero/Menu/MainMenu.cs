/*
 * Localises the three main menu button labels. It subscribes at Start to language changes and to
 * game load. GameLoaded removes its own handler so it runs only once. OnDestroy removes both
 * handlers; removing one already gone is a no-op for C# delegates.
 */
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class MainMenu : MonoBehaviour 
    {
        public MeshText Player;
        public MeshText Allies;
        public MeshText Shop;

        private void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            GameController.GameLoadedDelegate += GameLoaded;
        }

        private void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            GameController.GameLoadedDelegate -= GameLoaded;
        }

        void GameLoaded()
        {
            GameController.GameLoadedDelegate -= GameLoaded;
            UpdateLanguage();
        }

        void UpdateLanguage()
        {
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Player);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Allies);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Shop);
        }
    }
}
