using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    /// <summary>
    /// Converter to get correct localization keys
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "Reviewed. Suppression is OK here.")]
    public class ImportChangeKindToLocalizationConverter : IValueConverter
    {
        /// <summary>
        /// Static instance
        /// </summary>
        public static readonly ImportChangeKindToLocalizationConverter Instance = new ImportChangeKindToLocalizationConverter();

        /// <summary>
        /// Converts an import type to a localized string, using the parameter as base localization key
        /// </summary>
        /// <param name="value">The import type</param>
        /// <param name="targetType">Type of target</param>
        /// <param name="parameter">The base localization key</param>
        /// <param name="culture">The culture</param>
        /// <returns>The localized string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty suffix means non-revision import types, and null values, use the parameter
            // key unchanged.
            var importChangeKindSuffix = string.Empty;
            if (value != null && value is ImportType)
            {
                var importType = (ImportType)value;
                switch (importType)
                {
                    // Both revision import types share one wording: the parameter key plus
                    // "Revision", e.g. "Title" becomes "TitleRevision".
                    case ImportType.ConflictOnRevisionWithCurrentVersion:
                    case ImportType.ConflictOnRevisions:
                        importChangeKindSuffix = "Revision";
                        break;
                    default:
                        break;
                }
            }

            // A non-string or null parameter gives a key of just the suffix (or empty);
            // ProvideValue is called with no service provider, so the result is resolved
            // immediately, not bound.
            return new LocalizeExtension((parameter as string) + importChangeKindSuffix).ProvideValue(null);
        }

        /// <summary>
        /// Convers back from string to enumeration. This operation is not supported.
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Not used</returns>
        /// <exception cref="NotSupportedException">This operation is not supported</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
