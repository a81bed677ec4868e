/*
 * Localization provider backed by WPF resource lookup. Cultures come from the IntegratedLanguages
 * app setting, as the comment below describes. Resources are searched through whatever object
 * LocalizationResources holds, which is the running Application by default.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;

using Ixtevo.RiaFramework.RiaResources;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class XamlLocalizationProvider : ILocalizationProvider
    {
        private const string INTEGRATED_LANGUAGES = "IntegratedLanguages";
        private string _integratedLanguages;

        public IEnumerable<CultureInfo> AvailableCultures
        {
            get
            {
                // Reads the "|"-separated setting, such as "de-DE|en-US", on every access. The
                // cultures are created inside this try, so an invalid name falls back as well.
                // A missing setting yields en-US only.
                try
                {
                    AppSettingsReader reader = new AppSettingsReader();
                    _integratedLanguages = (string)reader.GetValue(INTEGRATED_LANGUAGES, typeof(string));
                    return _integratedLanguages.Split(Convert.ToChar("|")).Select(language => new CultureInfo(language)).ToList();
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
                // With nothing assigned, Application.Current is read on each access, so the value
                // is null when no WPF Application exists.
                return _localizationResources ?? Application.Current;
            }
            set
            {
                _localizationResources = value;
            }
        }

        public Object TryFindResource(string localizationKey)
        {
            object resource = null;

            // An Application is searched first. A FrameworkElement is searched from itself up its
            // tree to the application resources. Any other object, or null, yields null, which
            // Localize treats as a missing key. LocalizationManager can add missing keys only when
            // this property holds an Application.
            Application app = LocalizationResources as Application;

            if (app != null)
            {
                resource = app.TryFindResource(localizationKey);
            }
            else
            {
                FrameworkElement element = LocalizationResources as FrameworkElement;

                if (element != null)
                {
                    resource = element.TryFindResource(localizationKey);
                }
            }

            return resource;
        }

        private object _localizationResources;
    }
}
