/*
 * Shows a full-screen update notice without going through LocalizationModel. Start picks Spanish
 * or English text from the device's system language, and the only button quits the application.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class UpdateGameModalPanel : MonoBehaviour
    {
        public MeshText Title;
        public MeshText Description;
        public MeshText Quit;

        void Start()
        {
            UpdateLanguage();
        }

        public void Close()
        {
            Application.Quit();
        }

        void UpdateLanguage()
        {
            // Every system language other than Spanish gets the English text.
            if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                Title.Text = "Actualiza el juego";
                Description.Text = "Existe una versión más reciente del juego, por favor actualiza para poder usar las últimas novedades.";
                Quit.Text = "Cerrar";
            }
            else
            {
                Title.Text = "Update the game";
                Description.Text = "There is a recent version of the game, please update to enjoy the new features.";
                Quit.Text = "Quit";
            }
        }
    }
}
