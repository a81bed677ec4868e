/*
 * Turns an import type and two timestamps from a multi-binding into a localized sentence that
 * compares either two revisions or one revision with the current version. Both timestamps go
 * through the tooltip header converter's date helper, which shifts them from UTC to local time.
 * The text comes from a pipe-separated "_MESSAGE_" string, holding the key and the formatted
 * dates, that is passed to LocalizationManager. Input that does not match returns empty text, and
 * ConvertBack is not supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "Reviewed. Suppression is OK here.")]
    public class ConflictBrowserToRevisionCompareLocalizationConverter : IMultiValueConverter
    {
        /// <summary>
        /// The revision localization key
        /// </summary>
        private const string RevisionToRevisionLocalizationKey = "ConflictDialog_TextBlock_RevisionInfo_RevVsRev";

        /// <summary>
        /// The revision localization key
        /// </summary>
        private const string RevisionToEntityLocalizationKey = "ConflictDialog_TextBlock_RevisionInfo_RevVsCurrent";

        /// <summary>
        /// The instance
        /// </summary>
        public static ConflictBrowserToRevisionCompareLocalizationConverter Instance = new ConflictBrowserToRevisionCompareLocalizationConverter();

        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply exactly three values, in the order import type, first time,
            // second time. A null array or any other count returns empty text and does not throw.
            if (values == null || values.Length != 3)
            {
                return string.Empty;
            }

            // Each slot must hold the expected type. A slot holding anything else, including null,
            // returns empty text.
            if (!(values[0] is ImportType importType) ||
                !(values[1] is DateTime firstTime) ||
                !(values[2] is DateTime secondTime))
            {
                return string.Empty;
            }

            // The localization manager's current culture wins over the binding culture, which is
            // used only when the manager's culture is null.
            var cultureInfo = LocalizationManager.Instance.CurrentCulture ?? culture;
            switch (importType)
            {
                case ImportType.ConflictOnRevisions:
                    {
                        var localizedFirstTime = ConflictBrowserToRevisionToolTipHeaderLocalizationConverter.GetLocalizedDateTimeAsString(firstTime, cultureInfo);
                        var localizedSecondTime = ConflictBrowserToRevisionToolTipHeaderLocalizationConverter.GetLocalizedDateTimeAsString(secondTime, cultureInfo);
                        // The message string is marker, key, then one argument per placeholder,
                        // all separated by pipes; here the two formatted times fill the
                        // placeholders.
                        return LocalizationManager.Instance.Localize("_MESSAGE_|" + RevisionToRevisionLocalizationKey + "|" + localizedFirstTime + "|" + localizedSecondTime,
                            true, false, false) as string;
                    }

                case ImportType.ConflictOnRevisionWithCurrentVersion:
                    {
                        // Only the first time is shown in this case. The second value still had to
                        // be a DateTime to get this far.
                        string localizedFirstTime = ConflictBrowserToRevisionToolTipHeaderLocalizationConverter.GetLocalizedDateTimeAsString(firstTime, cultureInfo);
                        return LocalizationManager.Instance.Localize("_MESSAGE_|" + RevisionToEntityLocalizationKey + "|" + localizedFirstTime,
                            true, false, false) as string;
                    }

                // Any other import type gives empty text.
                default:
                    return string.Empty;
            }
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
