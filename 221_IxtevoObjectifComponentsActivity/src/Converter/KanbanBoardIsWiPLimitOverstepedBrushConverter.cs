/*
 * Chooses the text brush for a Kanban column header by comparing the group's work-in-progress
 * limit with the number of requirements whose current state belongs to the state group. It expects
 * two bound values: the requirement collection first, then the state group. The brush is red only
 * when the limit is defined and the count exceeds it. Every other case gives black, including
 * missing, unset or wrongly typed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class KanbanBoardIsWiPLimitOverstepedBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // DependencyProperty.UnsetValue appears while a binding source is not yet resolved, so
            // the header falls back to black instead of failing in the casts below.
            if (values.Any(v => v == null || v == DependencyProperty.UnsetValue)) return new SolidColorBrush(Colors.Black);

            var boardReqs = values[0] as IEnumerable<UserStoryBoardRealizeRequirementViewModel>;
            var stateGroup = values[1] as KanbanBoardPaneStateGroupViewModel;
            if (boardReqs == null || stateGroup == null) return new SolidColorBrush(Colors.Black);

            if (!stateGroup.HasDefinedWiPLimit)
                return new SolidColorBrush(Colors.Black);

            // Example: limit 3, group states "Doing" and "Review", with two requirements in each
            // state and one elsewhere. The count is 4, and 4 > 3 gives red. A count equal to the
            // limit stays black.
            if (boardReqs.Where(req => stateGroup.StateNames.Contains(req.RequirementCurrentStateName)).OrderBy(req => req.RequirementName).Count() > stateGroup.WorkInProgressLimit)
                return new SolidColorBrush(Colors.Red);

            return new SolidColorBrush(Colors.Black);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// One shared converter instance that bindings can reuse instead of creating new ones.
        /// </summary>
        public static KanbanBoardIsWiPLimitOverstepedBrushConverter Instance = new KanbanBoardIsWiPLimitOverstepedBrushConverter();
    }
}
