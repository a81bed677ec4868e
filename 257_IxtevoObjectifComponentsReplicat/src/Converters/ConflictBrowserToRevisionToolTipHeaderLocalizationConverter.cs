/*
 * Formats one DateTime as a localized tooltip header. It also provides the UTC-to-local date
 * formatting helper that the revision compare converter reuses.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "Reviewed. Suppression is OK here.")]
    public class ConflictBrowserToRevisionToolTipHeaderLocalizationConverter : IValueConverter
    {
        /// <summary>
        /// The revision localization key
        /// </summary>
        private const string RevisionHeaderLocalizationKey = "ConflictDialog_TextBlock_RevisionInfo_ToolTipHeader";

        /// <summary>
        /// The instance
        /// </summary>
        public static ConflictBrowserToRevisionToolTipHeaderLocalizationConverter Instance = new ConflictBrowserToRevisionToolTipHeaderLocalizationConverter();

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a DateTime, including null, gives empty text.
            if (!(value is DateTime time))
            {
                return string.Empty;
            }

            var cultureInfo = LocalizationManager.Instance.CurrentCulture ?? culture;
            string localizedTime = GetLocalizedDateTimeAsString(time, cultureInfo);

            // Uses the same pipe-separated message pattern, with the formatted time as the only
            // argument.
            return LocalizationManager.Instance.Localize("_MESSAGE_|" + RevisionHeaderLocalizationKey + "|" + localizedTime,
                true, false, false) as string;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        /// <summary>
        /// The input is read as UTC, converted to the machine's local zone, and formatted with "g"
        /// (short date plus short time) in the given culture. Callers should pass values of Utc or
        /// Unspecified kind, because ConvertTime rejects a Local-kind value when the source zone is
        /// UTC.
        /// </summary>
        internal static string GetLocalizedDateTimeAsString(DateTime input, CultureInfo cultureInfo) =>
            TimeZoneInfo.ConvertTime(input, TimeZoneInfo.Utc, TimeZoneInfo.Local).ToString("g", cultureInfo);
    }
}
