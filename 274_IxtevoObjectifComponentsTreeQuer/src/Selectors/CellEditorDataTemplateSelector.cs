/*
 * Chooses the editing DataTemplate for a DataGridCell from the key of its unbound column's view
 * model. First, substring checks catch state type name and stereotype keys. Then an exact,
 * case-sensitive switch maps the remaining keys, and each "CurrentActivity." key gets the matching
 * "Diff" template. The chosen name is resolved as a resource from the cell and cached in a static
 * dictionary shared by every instance of this class. Keys that match nothing return null.
 */
using System.Windows.Controls;
using System.Windows;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using System.Collections.Concurrent;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CellEditorDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keyed only by template name. The first template found for a name is reused for every
        /// later cell, whatever resource scope that later cell sits in. Failed lookups are not
        /// stored, so a missing resource is searched for again on each call.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DataTemplate> InternalTemplateCache = 
            new ConcurrentDictionary<string, DataTemplate>();

        private static CellEditorDataTemplateSelector _instance = new CellEditorDataTemplateSelector();
        /// <summary>
        /// A public, non-readonly static field that refers to the same object as _instance. Any
        /// other instances still share the static cache.
        /// </summary>
        public static CellEditorDataTemplateSelector Instance = _instance;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = null;
            var cell = container as DataGridCell;
            if (cell == null)
            {
                // Anything other than a DataGridCell, for example a header, gets no template.
                return null;
            }
            // Expects the cell's column to be a DataGridUnboundColumn with a non-null
            // ColumnViewModel and Key. Otherwise the cast or the Key access throws.
            var column = (DataGridUnboundColumn)cell.Column;
            var columnViewModel = column.ColumnViewModel;
            
            string templateName = null;

            // The Contains checks run before the switch. A key such as
            // "CurrentActivity.StateTypeName" therefore gets the plain StateTypeNameTemplate, not
            // a Diff variant. A key containing both substrings is resolved by this first branch.
            if (columnViewModel.Key.Contains("StateTypeName"))
            {
                templateName = "StateTypeNameTemplate";
            }
            else if (columnViewModel.Key.Contains("StereoTypeId"))
            {
                templateName = "StereoTypeIdConverterTemplate";
            }
            else
            {
                // Exact match only. For example, "CurrentActivity.Costs" becomes
                // "GanttCostsDiffTemplate", while "costs" in lower case matches nothing and leaves
                // templateName null.
                switch (columnViewModel.Key)
                {
                    case "DurationInTicks":
                        templateName = "DurationInTicksWithConverterEditorTemplate";
                        break;
                    case "CurrentActivity.DurationInTicks":
                        templateName = "DurationInTicksWithConverterEditorDiffTemplate";
                        break;
                    case "WorkloadInResourceTicks":
                        templateName = "WorkloadInResourceTicksWithConverterEditorTemplate";
                        break;
                    case "FixedPlannedWorkloadInTicks":
                        templateName = "FixedPlannedWorkloadInTicksWithConverterEditorTemplate";
                        break;
                    case "CurrentActivity.WorkloadInResourceTicks":
                        templateName = "WorkloadInResourceTicksWithConverterEditorDiffTemplate";
                        break;
                    case "CurrentActivity.FixedPlannedWorkloadInTicks":
                        templateName = "FixedPlannedWorkloadInTicksWithConverterEditorDiffTemplate";
                        break;
                    case "PercentageDone":
                        templateName = "GanttPercentageDoneEditorTemplate";
                        break;
                    case "CurrentActivity.PercentageDone":
                        templateName = "GanttPercentageDoneEditorDiffTemplate";
                        break;
                    case "Costs":
                        templateName = "GanttCostsTemplate";
                        break;
                    case "CurrentActivity.Costs":
                        templateName = "GanttCostsDiffTemplate";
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
                        templateName = "WorkloadFromRequirementsWithConverterEditorTemplate";
                        break;
                    case "CurrentActivity.WorkloadFromRequirements":
                        templateName = "WorkloadFromRequirementsWithConverterEditorDiffTemplate";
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

            // A null name skips the lookup and returns null. A cache hit fills template and skips
            // the resource search.
            if (templateName != null && !InternalTemplateCache.TryGetValue(templateName, out template))
            {
                // TryFindResource searches from the cell upward and then the application
                // resources, returning null when nothing is found. A resource under this name that
                // is not a DataTemplate makes the cast throw.
                template = (DataTemplate)((FrameworkElement)container).TryFindResource(templateName);
                if (template != null)
                {
                    // If another thread stored the same name first, TryAdd keeps the existing
                    // entry and this call still returns the template it just found.
                    InternalTemplateCache.TryAdd(templateName, template);
                }
            }

            return template;
        }
    }
}
