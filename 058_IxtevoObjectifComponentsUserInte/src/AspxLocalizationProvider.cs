/*
 * Gives LocalizationManager, through ILocalizationProvider, a culture list and resource lookup
 * backed by ResourceService. Cultures come from the "|"-separated IntegratedLanguages app setting,
 * read again on each access, with en-US as the fallback. Lookups and the resource container both
 * go to ResourceService, and assigning LocalizationResources has no effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;

using Ixtevo.RiaFramework.RiaResources;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class AspxLocalizationProvider : ILocalizationProvider
    {
        private const string INTEGRATED_LANGUAGES = "IntegratedLanguages";
        private string _integratedLanguages;

        public IEnumerable<CultureInfo> AvailableCultures
        {
            get
            {
                try
                {
                    AppSettingsReader reader = new AppSettingsReader();
                    _integratedLanguages = (string)reader.GetValue(INTEGRATED_LANGUAGES, typeof(string));
                    // Order is kept, e.g. "de-DE|en-US" gives de-DE then en-US.
                    // BestMatchingCulture takes the first name that shares the current language,
                    // so this order matters.
                    return _integratedLanguages.Split(Convert.ToChar("|")).Select(language => new CultureInfo(language));
                }
                catch
                {
                }

                return (new[]
                {
                    new CultureInfo("en-US"),
                });
            }

        }

        public Object LocalizationResources
        {
            get
            {
                return Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.GetApplicationResources();
            }
            set
            {
            }
        }

        public Object TryFindResource(string localizationKey)
        {
            return Ixtevo.RiaFramework.RiaResources.ResourceService.TryFindResource(localizationKey);
        }
    }
}
