using RenmeNex;

namespace Telvano.TapHero
{
    /// <summary>
    /// Saves the whole game to the cloud right away (after a purchase, for instance).
    /// </summary>
    public class SaveModel : Singleton<SaveModel>
    {
        private void Awake()
        {
            m_instance = this;
        }

        public void Save()
        {
            PlayfabManager.Instance.SaveGameData(GameModel.Instance.GetGameModel());
        }
    }
}
