// Stand-in for I2.Loc.LocalizationManager (I2 Localization): the current language.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage = "English";
    }
}
