/*
 * Declares lookups by localization key, message building from a key with no, one or several
 * parameters, and access to the current culture, leaving all resolution rules to implementations.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
    /// <summary>
    /// Provide means of localizing strings
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>
        /// The result is typed as object rather than string, so callers must convert it themselves.
        /// </summary>
        object Localize(string localizationKey);
        object Localize(string localizationKey, bool returnDefaultValue);
        object Localize(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue);

        string BuildMessage(string desiredLocalizationKey);
        string BuildMessage(string desiredLocalizationKey, string parameter);
        string BuildMessage(string desiredLocalizationKey, string[] parameters);
        string BuildMessage(string desiredLocalizationKey, List<string> parameters);

        CultureInfo GetCurrentCulture();

    }
}
