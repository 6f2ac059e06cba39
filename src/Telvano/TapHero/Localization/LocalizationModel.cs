using System;
using System.Collections.Generic;
using System.Globalization;
using FullSerializer;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// Textos del juego en cada idioma, cargados de Resources/Localization (clave -> idioma -> texto).
    /// Avisa con LanguageChangedDelegate cuando cambia el idioma.
    /// </summary>
    public class LocalizationModel : Singleton<LocalizationModel>
    {
        #region Delegates

        public delegate void LanguageChangedDelegateDef();
        public static LanguageChangedDelegateDef LanguageChangedDelegate;

        #endregion

        #region Localvars

        private const string LOCALIZATION_FILE = "Localization";

        private Language m_CurrentLanguage = Language.English;

        /// <summary>
        /// Clave -> nombre del idioma -> texto.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_Strings;

        #endregion

        #region Get / Set

        public Language CurrentLanguage
        {
            get { return m_CurrentLanguage; }
        }

        private Dictionary<string, Dictionary<string, string>> Strings
        {
            get
            {
                if (m_Strings == null)
                {
                    LoadStrings();
                }
                return m_Strings;
            }
        }

        #endregion

        #region Language

        /// <summary>
        /// El idioma del sistema si el juego lo tiene, si no ingles.
        /// </summary>
        public Language GetDefaultLanguage()
        {
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es")
            {
                return Language.Spanish;
            }
            return Language.English;
        }

        public void SetLanguage(Language language)
        {
            m_CurrentLanguage = language;

            if (LanguageChangedDelegate != null)
            {
                LanguageChangedDelegate();
            }
        }

        public void SetNextLanguage()
        {
            int count = Enum.GetValues(typeof(Language)).Length;
            SetLanguage((Language)(((int)m_CurrentLanguage + 1) % count));
        }

        public void SetPrevLanguage()
        {
            int count = Enum.GetValues(typeof(Language)).Length;
            SetLanguage((Language)(((int)m_CurrentLanguage - 1 + count) % count));
        }

        public void SetModel(TapHeroPlayfabDataModel.LocalizationGameModel model)
        {
            SetLanguage(model.CurrentLanguage);
        }

        #endregion

        #region Strings

        /// <summary>
        /// El texto de la clave en el idioma actual. Una clave que no esta en el fichero se devuelve tal cual.
        /// </summary>
        public string GetLocalizedString(string key)
        {
            return GetString(key, m_CurrentLanguage);
        }

        /// <summary>
        /// El texto de la clave en ingles, el mismo para todos los jugadores.
        /// </summary>
        public string GetLocalizedStringForAnalytics(string key)
        {
            return GetString(key, Language.English);
        }

        public bool LocalizedStringExists(string key)
        {
            return key != null && Strings.ContainsKey(key);
        }

        /// <summary>
        /// Pone en el MeshText el texto de su clave Localization.
        /// </summary>
        public void LocalizeMeshText(MeshText meshText)
        {
            meshText.Text = GetLocalizedString(meshText.Localization);
        }

        private string GetString(string key, Language language)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            Dictionary<string, string> texts;
            string text;
            if (Strings.TryGetValue(key, out texts) && texts.TryGetValue(language.ToString(), out text))
            {
                return text;
            }
            return key;
        }

        private void LoadStrings()
        {
            TextAsset file = Resources.Load<TextAsset>(LOCALIZATION_FILE);

            fsData data = fsJsonParser.Parse(file.text);
            object deserialized = null;
            fsSerializer serializer = new fsSerializer();
            fsResult result = serializer.TryDeserialize(data, typeof(Dictionary<string, Dictionary<string, string>>), ref deserialized);
            result.AssertSuccessWithoutWarnings();

            m_Strings = (Dictionary<string, Dictionary<string, string>>)deserialized;
        }

        #endregion
    }
}
