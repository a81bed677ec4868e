/*
 * Adapts the LocalizationManager and MessageBuilder singletons to ILocalizationService so callers
 * depend on the interface rather than the singletons. Each method passes its arguments unchanged
 * to the matching singleton call and keeps no state, so unknown keys, null keys or missing
 * parameters behave exactly as those singletons handle them.
 */
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml
{
    public class WpfLocalizationService : ILocalizationService
    {
        public object Localize(string localizationKey)
        {
            return LocalizationManager.Instance.Localize(localizationKey);
        }

        public object Localize(string localizationKey, bool returnDefaultValue)
        {
            return LocalizationManager.Instance.Localize(localizationKey, returnDefaultValue);
        }

        public object Localize(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue)
        {
            return LocalizationManager.Instance.Localize(localizationKey, returnPlaceholder, returnUntranslatedValue);
        }

        /// <summary>
        /// The BuildMessage overloads differ only in how parameters arrive (none, one string, an
        /// array or a list), each forwarded to the matching overload.
        /// </summary>
        public string BuildMessage(string desiredLocalizationKey)
        {
            return MessageBuilder.Instance.BuildMessage(desiredLocalizationKey);
        }

        public string BuildMessage(string desiredLocalizationKey, string parameter)
        {
            return MessageBuilder.Instance.BuildMessage(desiredLocalizationKey, parameter);
        }

        public string BuildMessage(string desiredLocalizationKey, string[] parameters)
        {
            return MessageBuilder.Instance.BuildMessage(desiredLocalizationKey, parameters);
        }

        public string BuildMessage(string desiredLocalizationKey, List<string> parameters)
        {
            return MessageBuilder.Instance.BuildMessage(desiredLocalizationKey, parameters);
        }

        public CultureInfo GetCurrentCulture()
        {
            // The culture is read from LocalizationManager, not from the current thread.
            return LocalizationManager.Instance.CurrentCulture;
        }
    }
}
