// Stand-in for Lean Localization: the current language (from GAME_LANGUAGE, else Vietnamese;
// Engine.Reset brings that back) and the app's phrases, read from Phrases.json beside the app:
// { "Vietnamese": { "key": "text", ... }, "English": { ... } }. A missing phrase gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace Lean.Localization
{
    public static class LeanLocalization
    {
        private const string PhraseFileName = "Phrases.json";

        private static Dictionary<string, Dictionary<string, string>> phrases;

        static LeanLocalization()
        {
            CurrentLanguage = DefaultLanguage();
            Engine.OnReset += () => CurrentLanguage = DefaultLanguage();
        }

        /// <summary>
        /// Setting the language here only stores it; Lean Localization also refreshes its
        /// translations and notifies localized components.
        /// </summary>
        public static string CurrentLanguage { get; set; }

        /// <summary>
        /// Phrase text comes back as stored; Lean Localization would also replace its tokens.
        /// </summary>
        public static string GetTranslationText(string name)
        {
            Dictionary<string, string> language;
            string text;
            if (name != null && CurrentLanguage != null && Phrases().TryGetValue(CurrentLanguage, out language)
                && language != null && language.TryGetValue(name, out text))
            {
                return text;
            }
            return null;
        }

        private static string DefaultLanguage()
        {
            string language = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
            return string.IsNullOrEmpty(language) ? "Vietnamese" : language;
        }

        private static Dictionary<string, Dictionary<string, string>> Phrases()
        {
            if (phrases == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, PhraseFileName);
                phrases = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                    : new Dictionary<string, Dictionary<string, string>>();
            }
            return phrases;
        }
    }
}
