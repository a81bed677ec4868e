/*
 * Shows a control when at least one query pattern item refers to a pattern in the workspace's
 * active context, and hides it otherwise.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class QueryPatternItemsToVisibilityConverter : IValueConverter
    {
        public static QueryPatternItemsToVisibilityConverter Instance = new QueryPatternItemsToVisibilityConverter();
        /// <remarks>
        /// this conversion simply displays something if any of the subsequent patterns exists in the active context.
        /// </remarks>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var show = false;
            var patternItems = value as IEnumerable<QueryPatternItemViewModel>;
            if (patternItems != null)
            {
                // Read once per conversion and compared against each item's
                // ReferencedPatternId.ContextId.
                var activeContextId = WorkspaceService.GetActiveContextId();
                foreach (var patternItem in patternItems)
                {
                    // show is overwritten on each pass, but the loop stops at the first match, so
                    // it ends true exactly when some item matches. A null or empty list leaves it
                    // false.
                    show = patternItem.ReferencedPatternId.ContextId == activeContextId;
                    if (show) break;
                }
            }

            // A parameter equal to the string Hidden keeps the layout space when the control is
            // hidden; any other parameter collapses the control.
            return (parameter != null && parameter is string && (string)parameter == Visibility.Hidden.ToString())
                ? show ? Visibility.Visible : Visibility.Hidden
                : show ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
