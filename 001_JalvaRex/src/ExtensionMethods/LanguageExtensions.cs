/*
 * Maps each Language to a culture name and shows that culture's display name as the language's
 * text. None and any unknown value both map to en-US; only the unknown case is logged.
 */
using CtxLog;
using System.Globalization;
using JalvaRex.DataTypes;

namespace JalvaRex.ExtensionMethods
{
    public static class LanguageExtensions
    {
        public static string IsoName(this Language language)
        {
            switch (language)
            {
                case Language.ChineseSimplified: return "zh-CN";
                case Language.English: return "en-US";
                case Language.French: return "fr-FR";
                case Language.German: return "de-DE";
                case Language.Italian: return "it-IT";
                case Language.Japenese: return "ja-JP";
                case Language.Korean: return "ko-KR";
                case Language.Polish: return "pl-PL";
                case Language.Portuguese: return "pt-PT";
                case Language.Russian: return "ru-RU";
                case Language.Spanish: return "es-ES";
                case Language.None: return "en-US";
                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown language: {language}");
                    return "en-US";
            }
        }

        public static string Text(this Language language)
        {
            // The text comes from CultureInfo's DisplayName for the mapped culture, not from the
            // application's resources, so None shows the same name as English.
            return new CultureInfo(language.IsoName()).DisplayName;
        }
    }
}
