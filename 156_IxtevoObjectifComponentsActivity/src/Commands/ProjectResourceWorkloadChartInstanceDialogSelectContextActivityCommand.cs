/*
 * Lets the user choose the context activity of a workload chart instance through a browser dialog.
 * SetupDialog decides which activity view model type is selectable and expands the browser to the
 * current activity. GetInputViewModel preloads that activity for the browser query, and GetFilters
 * limits what the browser shows. ProcessSelection writes the choice back to the chart dialog
 * model. Whether OwningPatternId is set switches both the selectable type and the filter.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for selecting container of the chart
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class ProjectResourceWorkloadChartInstanceDialogSelectContextActivityCommand : SelectFromDialogAndProcessCmd<ProjectResourceWorkloadChartInstanceDialogModel, SelectElementOrActivityDialogModel>
    {
        /// <summary>
        /// Model service ids of the operations.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Operation Id of the operation after which the selection happens.
        /// </summary>
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <inheritdoc/>
        protected override void SetupDialog(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Without an owning pattern only CoreActivityViewModel is selectable; inside a pattern
            // only PatternActivityViewModel is.
            dialogModel.AddValidViewModelType(
                contextViewModel.OwningPatternId == null ? typeof(CoreActivityViewModel) : typeof(PatternActivityViewModel));
            // Preselects the current activity in the browser; with no current activity the browser
            // opens unexpanded.
            if (contextViewModel.ContextActivityId != null)
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ContextActivityId);
        }

        /// <inheritdoc/>
        protected override ViewModel GetInputViewModel(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel)
        {
            // PreLoadedEntityId is null when no activity is set yet; InitNew is called before the
            // model is handed to the operation.
            var dataModel = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ContextActivityId };
            dataModel.InitNew();
            return dataModel;
        }
        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            // An empty selection clears both id and name, removing the context activity.
            if (selectedElement == null)
            {
                contextViewModel.ContextActivityId = null;
                contextViewModel.ContextActivityName = null;
                return null;
            }

            // Only an Activity entity is taken over; selecting any other entity type leaves the
            // previous id and name untouched.
            if (selectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                contextViewModel.ContextActivityId = selectedElement.EntityId;
                contextViewModel.ContextActivityName = selectedElement.TryGetName();
            }
            // Both paths return null, so the selection yields no view models.
            return null;
        }

        /// <inheritdoc/>
        protected override IEnumerable<Filter> GetFilters(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel)
        {
            // One filter over all element collections ('*'); its condition is typeCondition,
            // followed by a hierarchy condition when there is an owning pattern.
            var patternFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            var condition = new CombinedCondition();
            var typeCondition = new CombinedCondition();
            condition.AddSubCondition(typeCondition);
            // Outside a pattern the type condition is just IsOfType Activity, and no hierarchy
            // condition is added.
            typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" });
            if (contextViewModel.OwningPatternId != null)
            {
                // Inside a pattern the type condition widens to Activity OR Pattern OR IPackage.
                typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
                typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
                // Joined with AND to the type condition, so an element must also pass one of the
                // two hierarchy predicates below.
                var hierarchyCondition = new CombinedCondition { CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND };
                hierarchyCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId });
                // OR between the parent-hierarchy test on OwningPatternHierarchicalId and the
                // child-hierarchy test on the pattern id's Id.
                hierarchyCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = contextViewModel.OwningPatternId.Id, CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
                condition.AddSubCondition(hierarchyCondition);
            }
            patternFilter.Condition = condition;
            yield return patternFilter;
        }
    }
}
