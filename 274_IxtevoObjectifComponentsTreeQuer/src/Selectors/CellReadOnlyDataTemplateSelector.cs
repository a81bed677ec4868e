/*
 * Chooses the read-only DataTemplate for a DataGridCell from its unbound column view model's key.
 * An ordered chain of substring and equality tests handles state type name, current state icon,
 * current state name and stereotype keys. An exact switch handles the rest, mapping each
 * "CurrentActivity." key to its "Diff" variant. The template is then found by resource name from
 * the cell and kept in a static per-class cache. Unmatched keys or missing resources yield null.
 */
using System.Windows.Controls;
using System.Windows;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System.Collections.Concurrent;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CellReadOnlyDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Static and keyed only by template name, so the first template found for a name serves
        /// all later cells. Failed lookups are not cached and are retried on each call.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DataTemplate> InternalTemplateCache = 
            new ConcurrentDictionary<string, DataTemplate>();

        private static CellReadOnlyDataTemplateSelector _instance = new CellReadOnlyDataTemplateSelector();
        /// <summary>
        /// A public, non-readonly static field pointing at the single object created in _instance.
        /// </summary>
        public static CellReadOnlyDataTemplateSelector Instance = _instance;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            var cell = container as DataGridCell;
            if (cell == null)
            {
                // Non-DataGridCell containers get no template.
                return null;
            }
            // Expects a DataGridUnboundColumn with a non-null ColumnViewModel and Key. Otherwise
            // the cast or the Key access throws.
            var column = (DataGridUnboundColumn)cell.Column;
            var columnViewModel = column.ColumnViewModel;
            
            string templateName = null;

            // Any key containing "StateTypeName" takes this branch first, including ones prefixed
            // with "CurrentActivity.".
            if (columnViewModel.Key.Contains("StateTypeName"))
            {
                templateName = "StateTypeNameTemplate";
            }
            else if (columnViewModel.Key.Contains("CurrentActivity.CurrentStateIcon"))
            {
                templateName = "CurrentStateIconConverterDiffTemplate";
            }
            else if (columnViewModel.Key.Contains("CurrentStateIcon"))
            {
                templateName = "CurrentStateIconConverterTemplate";
            }
            else if (columnViewModel.Key == "CurrentStateName")
            {
                templateName = "CurrentStateNameEditTemplate";
            }
            else if (columnViewModel.Key.Contains("StereoTypeId"))
            {
                templateName = "StereoTypeIdConverterTemplate";
            }
            else
            {
                // Case-sensitive exact match. For example, "CurrentActivity.PercentageDone"
                // becomes "GanttPercentageDoneDiffTemplate", and unknown keys leave templateName
                // null.
                switch (columnViewModel.Key)
                {
                    case "DurationInTicks":
                        templateName = "DurationInTicksWithConverterTemplate";
                        break;
                    case "CurrentActivity.DurationInTicks":
                        templateName = "DurationInTicksWithConverterDiffTemplate";
                        break;
                    case "WorkloadInResourceTicks":
                        templateName = "WorkloadInResourceTicksWithConverterTemplate";
                        break;
                    case "FixedPlannedWorkloadInTicks":
                        templateName = "FixedPlannedWorkloadInTicksWithConverterTemplate";
                        break;
                    case "CurrentActivity.WorkloadInResourceTicks":
                        templateName = "WorkloadInResourceTicksWithConverterDiffTemplate";
                        break;
                    case "CurrentActivity.FixedPlannedWorkloadInTicks":
                        templateName = "FixedPlannedWorkloadInTicksWithConverterDiffTemplate";
                        break;
                    case "Costs":
                        templateName = "GanttCostsTemplate";
                        break;
                    case "CurrentActivity.Costs":
                        templateName = "GanttCostsDiffTemplate";
                        break;
                    case "PercentageDone":
                        templateName = "GanttPercentageDoneTemplate";
                        break;
                    case "CurrentActivity.PercentageDone":
                        templateName = "GanttPercentageDoneDiffTemplate";
                        break;
                    case "IsCriticalPath":
                        templateName = "GanttIsCriticalPathTemplate";
                        break;
                    case "CurrentActivity.IsCriticalPath":
                        templateName = "GanttIsCriticalPathDiffTemplate";
                        break;
                    case "IsStarted":
                        templateName = "GanttIsStartedTemplate";
                        break;
                    case "CurrentActivity.IsStarted":
                        templateName = "GanttIsStartedDiffTemplate";
                        break;
                    case "IsFinished":
                        templateName = "GanttIsFinishedTemplate";
                        break;
                    case "CurrentActivity.IsFinished":
                        templateName = "GanttIsFinishedDiffTemplate";
                        break;
                    case "HasViolatedStart":
                        templateName = "GanttHasViolatedStartTemplate";
                        break;
                    case "CurrentActivity.HasViolatedStart":
                        templateName = "GanttHasViolatedStartDiffTemplate";
                        break;
                    case "HasViolatedEnd":
                        templateName = "GanttHasViolatedEndTemplate";
                        break;
                    case "CurrentActivity.HasViolatedEnd":
                        templateName = "GanttHasViolatedEndDiffTemplate";
                        break;
                    case "WorkloadFromRequirements":
                        templateName = "WorkloadFromRequirementsWithConverterTemplate";
                        break;
                    case "CurrentActivity.WorkloadFromRequirements":
                        templateName = "WorkloadFromRequirementsWithConverterDiffTemplate";
                        break;
                    case "WorkloadUnit":
                        templateName = "WorkloadUnitTemplate";
                        break;
                    case "CurrentActivity.WorkloadUnit":
                        templateName = "WorkloadUnitDiffTemplate";
                        break;
                    case "DurationUnit":
                        templateName = "DurationUnitTemplate";
                        break;
                    case "CurrentActivity.DurationUnit":
                        templateName = "DurationUnitDiffTemplate";
                        break;
                }
            }

            // A null name skips the lookup. A cache hit returns the stored template without
            // searching resources.
            if (templateName != null && !InternalTemplateCache.TryGetValue(templateName, out template))
            {
                // TryFindResource searches from the cell upward and then the application
                // resources. A resource under this name that is not a DataTemplate makes the cast
                // throw.
                template = (DataTemplate)((FrameworkElement)container).TryFindResource(templateName);
                if (template != null)
                {
                    // When another thread has already added the name, the existing entry is kept
                    // and the freshly found template is still returned.
                    InternalTemplateCache.TryAdd(templateName, template);
                }
            }

            return template;
        }
    }
}
