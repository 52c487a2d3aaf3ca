// Stand-in for I2 Localization's LocalizationManager, over the language list a scene's setup fills.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static List<string> Languages = new List<string>();
        static string current;

        public static string CurrentLanguage
        {
            get { return current ?? Languages[0]; }
            set { current = value; }
        }

        public static List<string> GetAllLanguages(bool skipDisabled)
        {
            return new List<string>(Languages);
        }
    }
}
