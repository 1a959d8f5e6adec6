// Stand-in for I2 Localization: a term's translation is the term itself unless a plain table holds it; language changes raise OnLocalizeEvent.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        // language -> term -> text, filled by the host or a test.
        public static readonly Dictionary<string, Dictionary<string, string>> Translations = new Dictionary<string, Dictionary<string, string>>();

        private static string currentLanguage = "English";

        public static string CurrentLanguage
        {
            get => currentLanguage;
            set
            {
                if (currentLanguage == value)
                {
                    return;
                }
                currentLanguage = value;
                LocalizeAll();
            }
        }

        public static void LocalizeAll()
        {
            OnLocalizeEvent?.Invoke();
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string language = overrideLanguage ?? currentLanguage;
            if (Term != null && language != null && Translations.TryGetValue(language, out Dictionary<string, string> table) && table.TryGetValue(Term, out string text))
            {
                return text;
            }
            return Term;
        }
    }
}
