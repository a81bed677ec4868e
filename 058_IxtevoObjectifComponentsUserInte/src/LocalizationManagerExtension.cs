namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    /// <summary>
    /// Localization with a check that the key is bound to a resource.
    /// </summary>
    public static class LocalizationManagerExtension
    {
        /// <summary>
        /// As LocalizeString; with checkBindingError a key that no resource binds is logged as not
        /// found before its placeholder is returned.
        /// </summary>
        public static string LocalizeString(this LocalizationManager manager, string localizeKey, bool checkBindingError)
        {
            return manager.LocalizeString(localizeKey, false)
                ?? manager.Localize(localizeKey, logNotFound: checkBindingError)?.ToString();
        }

        /// <summary>
        /// As LocalizeString; with addMissingResourceMarkers a key no resource holds comes back
        /// between "@" markers, with markHandCodedStrings (and no such markers) as its own text
        /// between "#" markers, and with returnLocalizedEmptyStringForEmptyInput an empty key gives
        /// an empty string.
        /// </summary>
        public static string LocalizeString(this LocalizationManager manager, string localizationKey, bool addMissingResourceMarkers, bool returnLocalizedEmptyStringForEmptyInput, bool markHandCodedStrings)
        {
            if (returnLocalizedEmptyStringForEmptyInput && localizationKey == string.Empty)
                return string.Empty;

            string localized = manager.LocalizeString(localizationKey, addMissingResourceMarkers);
            if (localized == null && markHandCodedStrings && localizationKey != null)
                return "#" + localizationKey + "#";

            return localized;
        }
    }
}
