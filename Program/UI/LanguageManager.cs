using System;

namespace UI
{
    public static class LanguageManager
    {
        public class LocalizedString
        {
            public string Value;

            public LocalizedString(string value)
            {
                this.Value = value;
            }
        }

        private const string RightToLeftMark = "\u200F";
        private static readonly string[] RightToLeftLanguages = { "ar", "he", "fa", "ur" };

        public static string CurrentLanguage = "en-US";

        // Text shown in a right-to-left language is wrapped in right-to-left marks, so that
        // left-to-right parts of it keep their place; other languages get the text unchanged.
        public static LocalizedString CompensateLeftToRight(string text)
        {
            string language = CurrentLanguage.Split('-')[0];
            if (Array.IndexOf(RightToLeftLanguages, language) >= 0)
            {
                return new LocalizedString(RightToLeftMark + text + RightToLeftMark);
            }
            return new LocalizedString(text);
        }
    }
}
