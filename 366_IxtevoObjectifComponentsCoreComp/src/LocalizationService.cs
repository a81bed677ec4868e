using System;
using System.Globalization;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    /// <summary>
    /// Static access point that forwards every call to one ILocalizationService, which the client
    /// (or a service host) registers through SetLocalizationServiceInstance before use. Its callers
    /// use the localized values as text, so Localize hands them on as strings.
    /// </summary>
    public static class LocalizationService
    {
        private static ILocalizationService _instance;

        public static ILocalizationService Instance
        {
            get { return _instance; }
        }

        public static void SetLocalizationServiceInstance(ILocalizationService instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            Interlocked.Exchange(ref _instance, instance);
        }

        public static string Localize(string localizationKey)
        {
            return GetInstance().Localize(localizationKey) as string;
        }

        public static string Localize(string localizationKey, bool returnDefaultValue)
        {
            return GetInstance().Localize(localizationKey, returnDefaultValue) as string;
        }

        public static string Localize(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue)
        {
            return GetInstance().Localize(localizationKey, returnPlaceholder, returnUntranslatedValue) as string;
        }

        /// <summary>
        /// Without lookForLocalizationCode the text is taken as plain text: its translation where one
        /// is filed under it, else the text itself, never a placeholder.
        /// </summary>
        public static string Localize(string localizationKey, bool returnPlaceholder = true, bool returnUntranslatedValue = false, bool lookForLocalizationCode = true)
        {
            return lookForLocalizationCode
                ? Localize(localizationKey, returnPlaceholder, returnUntranslatedValue)
                : Localize(localizationKey, false, true);
        }

        public static string BuildMessage(string desiredLocalizationKey)
        {
            return GetInstance().BuildMessage(desiredLocalizationKey);
        }

        public static string BuildMessage(string desiredLocalizationKey, string parameter)
        {
            return GetInstance().BuildMessage(desiredLocalizationKey, parameter);
        }

        public static string BuildMessage(string desiredLocalizationKey, params string[] parameters)
        {
            return GetInstance().BuildMessage(desiredLocalizationKey, parameters);
        }

        public static string BuildMessage(string desiredLocalizationKey, System.Collections.Generic.List<string> parameters)
        {
            return GetInstance().BuildMessage(desiredLocalizationKey, parameters);
        }

        public static CultureInfo GetCurrentCulture()
        {
            return GetInstance().GetCurrentCulture();
        }

        private static ILocalizationService GetInstance()
        {
            if (_instance == null)
                throw new NullReferenceException("LocalizationService Instance not set.");

            return _instance;
        }
    }
}
