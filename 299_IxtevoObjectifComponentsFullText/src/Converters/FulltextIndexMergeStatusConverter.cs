/*
 * Turns a FulltextIndexMergeStatus into localized status text for display. UpToDate maps to the
 * "correct" string, Init to the "create" string, and every other value to the "merge" string.
 * Anything that is not the enum, including null, shows as an empty string. Conversion back is not
 * supported, so only one-way bindings work.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.Resources;

    /// <summary>
    /// Converter, that returns the localized text for a merge status.
    /// </summary>
    public class FulltextIndexMergeStatusConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for referencing from XAML.
        /// </summary>
        public static FulltextIndexMergeStatusConverter Instance = new FulltextIndexMergeStatusConverter();

        /// <summary>
        /// Converts a FulltextIndexMergeStatus into its localized text
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test also rejects null, since is gives false for it.
            if (!(value is FulltextIndexMergeStatus))
                return string.Empty;

            switch ((FulltextIndexMergeStatus)value)
            {
                case FulltextIndexMergeStatus.UpToDate:
                    return LocalizationManager.Instance.Localize(LocalizedString.FulltextManagerDialog_IndexStatus_Correct);
                case FulltextIndexMergeStatus.Init:
                    return LocalizationManager.Instance.Localize(LocalizedString.FulltextManagerDialog_IndexStatus_Create);
                // Covers every member other than UpToDate and Init, and also undefined numeric
                // values cast to the enum.
                default:
                    return LocalizationManager.Instance.Localize(LocalizedString.FulltextManagerDialog_IndexStatus_Merge);
            }
        }

        /// <summary>
        /// OneWay Binding. Not Implemented
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
