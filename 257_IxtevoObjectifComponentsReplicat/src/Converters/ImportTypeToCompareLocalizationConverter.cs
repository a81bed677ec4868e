/*
 * Produces localized text whose key is the converter parameter followed by a suffix chosen by the
 * ImportType value. One binding can therefore switch its compare caption by import type.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ImportTypeToCompareLocalizationConverter : IValueConverter
    {
        public static ImportTypeToCompareLocalizationConverter Instance = new ImportTypeToCompareLocalizationConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, a parameter of "P_" with ConflictOnRevisions gives the key
            // "P_RevisionsCompare". Any other value gives an empty suffix, so the parameter alone
            // is the key.
            string localizationSuffix = this.GetLocalizationSuffix(value);
            // A null parameter concatenates as empty, leaving the suffix alone as the key.
            return new LocalizeExtension((parameter as string) + localizationSuffix).ProvideValue(null);
        }

        private string GetLocalizationSuffix(object value)
        {
            string localizationSuffix = string.Empty;
            // Import types without a case keep the empty suffix.
            if (value != null && value is ImportType)
            {
                switch ((ImportType)value)
                {
                    case ImportType.ConflictOnRevisions:
                        localizationSuffix = "RevisionsCompare";
                        break;
                    case ImportType.ConflictOnRevisionWithCurrentVersion:
                        localizationSuffix = "RevisionEntityCompare";
                        break;
                    // The ProjectFromTemplate import type uses the "TemplateToProject" suffix.
                    case ImportType.ProjectFromTemplate:
                        localizationSuffix = "TemplateToProject";
                        break;
                    case ImportType.OrganizationFromTemplate:
                        localizationSuffix = "TemplateToOrganization";
                        break;
                }
            }
            return localizationSuffix;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; ConvertBack throws.
            throw new NotSupportedException();
        }
    }
}
