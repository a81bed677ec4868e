/*
 * Picks the current culture's text out of a serialized command-localization string for one-way
 * binding, falling back to the raw input.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Turns a serialized UserDefinedCommandLocalizations string into its text for the current
    /// culture; a string without such text is returned as it is.
    /// </summary>
    public class UserDefinedCommandLocalizationsStringToLocalizedString : IValueConverter
    {
        /// <summary>
        /// Shared instance, so callers can reuse one converter instead of creating their own.
        /// </summary>
        public static UserDefinedCommandLocalizationsStringToLocalizedString Instance = new UserDefinedCommandLocalizationsStringToLocalizedString();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var localizationsXml = value as string;
            var localizations = UserDefinedCommandLocalizations.DeserializeCommandLocalizations(localizationsXml);
            string localization;
            // The key is the current culture from LocalizationService, not the culture argument,
            // looked up by its full IETF tag such as "de-DE". When no entry exists, the original
            // string is returned unchanged.
            return localizations.TryGetValue(LocalizationService.GetCurrentCulture().IetfLanguageTag, out localization) ? localization : localizationsXml;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the forward direction is supported; writing back through this converter throws.
            throw new NotImplementedException();
        }
    }
}
