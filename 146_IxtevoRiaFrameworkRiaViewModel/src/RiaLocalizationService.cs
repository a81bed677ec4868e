using System;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// This service provides standard string localisation and time localisation per language.
    /// </summary>
    public static class RiaLocalizationService
    {
        /// <summary>
        /// Evaluates the passed key using the project specific localization manager. If no manager
        /// is found, the original (untranslated) key will be gathered.
        /// </summary>
        /// <param name="localizationKey">The searched key for localisation.</param>
        /// <returns>The localised value, placeholder.</returns>
        public static string LocalizeString(string localizationKey)
        {
            // do nothing if localization has not been setup
            if (ViewModelService.LocalizationManager == null)
                return localizationKey;

            // Asks for a placeholder when the key is missing and for a translated value; the last
            // flag is always false here.
            return ViewModelService.LocalizationManager.LocalizeString(localizationKey, true, false, false);
        }

        /// <summary>
        /// Evaluates the passed key using the project specific localization manager. If no manager
        /// is found, the original (untranslated) key will be gathered. Otherwise returnPlaceholder
        /// determines whether the manager returns a placeholder for missing translations.
        /// </summary>
        /// <param name="localizationKey">The searched key for localisation.</param>
        /// <param name="returnPlaceholder">Determines whether a placeholder is returned for missing translations.</param>
        /// <returns>The localised value, placeholder or original value (depends on calling parameters).</returns>
        public static string LocalizeString(string localizationKey, bool returnPlaceholder)
        {
            // do nothing if localization has not been setup
            if (ViewModelService.LocalizationManager == null)
                return localizationKey;

            // The untranslated-value flag stays false, so a translation is still attempted.
            return ViewModelService.LocalizationManager.LocalizeString(localizationKey, returnPlaceholder, false, false);
        }

        /// <summary>
        /// Evaluates the passed key using the project specific localization manager. If no manager
        /// is found, the original (untranslated) key will be gathered. Otherwise returnPlaceholder
        /// determines whether the manager returns a placeholder for missing translations.
        /// </summary>
        /// <param name="localizationKey">The searched key for localisation.</param>
        /// <param name="returnPlaceholder">Determines whether a placeholder is returned for missing translations.</param>
        /// <param name="returnUntranslatedValue">If true the method ignores any translation or missing lookup stuff and returns the pure (key) input.</param>
        /// <returns>The localised value, placeholder or original value (depends on calling parameters).</returns>
        public static string LocalizeString(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue)
        {
            // do nothing if localization has not been setup
            if (ViewModelService.LocalizationManager == null)
                return localizationKey;

            // With no manager set, the raw key comes back whatever flags are given.
            return ViewModelService.LocalizationManager.LocalizeString(localizationKey, returnPlaceholder, returnUntranslatedValue, false);
        }

        /// <summary>
        /// Localizes the passed date time using the current data entry localization. No translation service provided
        /// the method will return the so-called current short time.
        /// </summary>
        /// <param name="dateTime">The date time item to localize.</param>
        /// <returns>The localized string represenation of the date entry.</returns>
        public static string LocalizeTime(DateTime dateTime)
        {
            // do nothing if localization has not been setup
            if (ViewModelService.LocalizationManager == null)
                return dateTime.ToShortTimeString();

            // The fallback uses the current culture's short time pattern, so output differs with
            // and without a manager.
            return ViewModelService.LocalizationManager.LocalizeTime(dateTime);
        }

    }
}
