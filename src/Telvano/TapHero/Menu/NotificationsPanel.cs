using UnityEngine;
using TMPro;

namespace Telvano.TapHero
{
    public enum NotificationType
    {
        Normal,
        Alert,
        Error
    }

    /// <summary>
    /// The in-game notifications: a line of text shown for a while over the game.
    /// </summary>
    public class NotificationsPanel : Singleton<NotificationsPanel>
    {
        #region PUBLIC_FIELDS

        public TextMeshProUGUI NotificationText;
        public float ShowTime = 2.5f;

        [Header("COLORS")]
        public Color NormalColor = Color.white;
        public Color AlertColor = new Color(1f, 0.92f, 0.016f, 1f);
        public Color ErrorColor = Color.red;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            m_instance = this;
            NotificationText.gameObject.SetActive(false);
        }

        #endregion

        #region PUBLIC_METHODS

        public void ShowLocalizedText(string localizationKey, NotificationType type)
        {
            ShowText(Singleton<LocalizationModel>.Instance.GetLocalizedString(localizationKey), type);
        }

        public void ShowText(string text, NotificationType type)
        {
            NotificationText.text = text;
            NotificationText.color = GetColor(type);
            NotificationText.gameObject.SetActive(true);

            CancelInvoke("HideNotification");
            Invoke("HideNotification", ShowTime);
        }

        #endregion

        #region PRIVATE_METHODS

        private Color GetColor(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.Alert:
                    return AlertColor;
                case NotificationType.Error:
                    return ErrorColor;
                default:
                    return NormalColor;
            }
        }

        private void HideNotification()
        {
            NotificationText.gameObject.SetActive(false);
        }

        #endregion
    }
}
