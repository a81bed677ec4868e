/*
 * Selects the DataGridCell style for Gantt grid columns by column key. PercentageDone and
 * SchedulingKind get their own styles and user-defined properties get the
 * read-only-if-not-editable style. All other columns, and items that are not a
 * GridColumnViewModel, get the style that is read-only for activities with children unless they
 * are manually scheduled.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

    internal class GanttCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Both fields refer to the same selector object.
        /// </summary>
        private static GanttCellStyleSelector _instance = new GanttCellStyleSelector();
        public static GanttCellStyleSelector Instance = _instance;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var treeQueryViewModel = item as GridColumnViewModel;
            var propertyName = "ReadOnlyIfHasChildActivitiesAndNotManuallyScheduledGanttCellStyle";

            if (treeQueryViewModel != null)
            {
                switch (treeQueryViewModel.Key)
                {
                    case "PercentageDone":
                        propertyName = "PercentageDoneGanttCellStyle";
                        break;
                    case "SchedulingKind":
                        propertyName = "SchedulingKindGanttCellStyle";
                        break;
                    default:
                        if (treeQueryViewModel.IsUserDefinedProperty)
                        {
                            propertyName = "ReadOnlyIfNotEditableCellStyle";
                        }

                        break;
                }
            }

            // A missing resource falls back to an empty DataGridCell style rather than null. A
            // container that is not a FrameworkElement makes the cast throw.
            return (Style)((FrameworkElement)container).TryFindResource(propertyName) ?? new Style(typeof(DataGridCell));
        }
    }
}
