// Stand-in for I2.Loc.LocalizationManager (I2 Localization): the current language, kept in the player's prefs as I2 keeps it.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string PrefsKey = "I2 Language";

        public static string CurrentLanguage
        {
            get { return UnityEngine.PlayerPrefs.GetString(PrefsKey, "English"); }
            set { UnityEngine.PlayerPrefs.SetString(PrefsKey, value); }
        }
    }
}
