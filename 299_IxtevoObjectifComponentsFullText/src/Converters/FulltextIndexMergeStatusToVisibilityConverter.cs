/*
 * Shows an element only for the merge status named by the converter parameter. "UpToDate" and
 * "Init" match those statuses, and "Merge" matches every other status. Any other parameter, a
 * non-string parameter or a non-enum value gives Collapsed.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;

    /// <summary>
    /// Converter, that returns visibility depending on parameter and value.
    /// </summary>
    public class FulltextIndexMergeStatusToVisibilityConverter : IValueConverter
    {
        public static FulltextIndexMergeStatusToVisibilityConverter Instance = new FulltextIndexMergeStatusToVisibilityConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is FulltextIndexMergeStatus) || 
                !(parameter is string))
                return Visibility.Collapsed;

            // The comparison is case-sensitive; for example, status Init with parameter "Init"
            // gives Visible, while "init" or "Merge" gives Collapsed.
            string para = (string) parameter;
            switch ((FulltextIndexMergeStatus)value)
            {
                case FulltextIndexMergeStatus.UpToDate:
                    return para == "UpToDate" ? Visibility.Visible : Visibility.Collapsed;
                case FulltextIndexMergeStatus.Init:
                    return para == "Init" ? Visibility.Visible : Visibility.Collapsed;
                // Any status other than UpToDate or Init counts as a merge, so only the "Merge"
                // parameter shows it.
                default:
                    return para == "Merge" ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
