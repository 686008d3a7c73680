/*
 * Lists the language codes that email and PDF templates support and checks a code against them.
 */
using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Establishes languages that are supported by email and pdf templates
    /// </summary>
    public static class TemplateLanguages
    {
        public const string English = "en";
        public const string Spanish = "es";

        private static readonly string[] SupportedLanguages = new string[] { English, Spanish };

        public static bool IsSupported(string language)
        {
            if (string.IsNullOrEmpty(language)) {
                return false;
            }
            for (int i = 0; i < SupportedLanguages.Length; i++) {
                // Compared ignoring case, so "EN" and "Es" are supported, while null or empty
                // input returns false before the loop.
                if (string.Compare(SupportedLanguages[i], language, StringComparison.OrdinalIgnoreCase) == 0) {
                    return true;
                }
            }
            return false;
        }
    }
}
