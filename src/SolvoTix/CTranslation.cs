using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Texts of the current language, read from the table Resources/Translations/&lt;language&gt;.
    /// Each line of a table is "key=text"; empty lines and lines starting with '#' are skipped.
    /// </summary>
    public class CTranslation : CSingleton<CTranslation>
    {
        private const string C_TABLES_FOLDER = "Translations/";

        /// <summary>
        /// Language loaded by Init, so texts are available before anyone sets a language.
        /// </summary>
        private const string C_DEFAULT_LANGUAGE = "en";

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        private string language;

        /// <summary>
        /// Raised after another language has been loaded.
        /// </summary>
        public event Action<CTranslation> OnLanguageChanged;

        protected override void Init()
        {
            SetLanguage(C_DEFAULT_LANGUAGE);
        }

        /// <summary>
        /// Loads the table of pLanguage (a code such as "en"). When there is no such table the
        /// current language stays.
        /// </summary>
        public void SetLanguage(string pLanguage)
        {
            if (pLanguage == language)
            {
                return;
            }

            TextAsset table = Resources.Load<TextAsset>(C_TABLES_FOLDER + pLanguage);
            if (table == null)
            {
                CDebug.LogError("No translation table for language " + pLanguage);
                return;
            }

            texts.Clear();
            string[] lines = table.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }
                int separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    CDebug.LogWarning("Translation " + pLanguage + ", line " + (i + 1) + " has no key=text");
                    continue;
                }
                // The text is taken as written, so a trailing space before a number stays.
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }

            language = pLanguage;
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(this);
            }
        }

        /// <summary>
        /// The text under pKey in the current language, or the key itself when the table lacks it.
        /// </summary>
        public string GetText(string pKey)
        {
            if (pKey == null)
            {
                return string.Empty;
            }
            string text;
            return texts.TryGetValue(pKey, out text) ? text : pKey;
        }
    }
}
