/*
 * Picks the project group of a workload chart instance through a generic element browser.
 * SetupDialog registers ProjectGroupViewModel as the selectable type and preselects the current
 * group, and GetInputViewModel preloads it. GetFilters returns a type filter and a hierarchy
 * filter built from the owning pattern. ProcessSelection copies a chosen ProjectGroup back into
 * the chart dialog model.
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
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class ProjectResourceWorkloadChartInstanceDialogSelectContextProjectGroupInPatternCommand : SelectFromDialogAndProcessCmd<ProjectResourceWorkloadChartInstanceDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Model service ids of the operations.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Operation Id of the operation after which the selection happens.
        /// </summary>
        protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

        /// <inheritdoc/>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var selectedElement = dialogModel.SelectedElement;

            // An empty selection clears the group id and name.
            if (selectedElement == null)
            {
                contextViewModel.ProjectGroupId = null;
                contextViewModel.ProjectGroupName = null;
                return null;
            }

            // Only a ProjectGroup replaces the stored values; other entities the filter lets
            // through, such as packages, change nothing.
            if (selectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup")
            {
                contextViewModel.ProjectGroupId = selectedElement.EntityId;
                contextViewModel.ProjectGroupName = selectedElement.TryGetName();
            }
            return null;
        }

        /// <inheritdoc/>
        protected override void SetupDialog(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(ProjectGroupViewModel));
            // The browser is expanded to the current group only when one is set.
            if (contextViewModel.ProjectGroupId != null)
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.ProjectGroupId);
        }

        /// <inheritdoc/>
        protected override ViewModel GetInputViewModel(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel)
        {
            // Same preload as the other selection commands, keyed by ProjectGroupId, which may be
            // null.
            var dataModel = new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.ProjectGroupId };
            dataModel.InitNew();
            return dataModel;
        }

        /// <inheritdoc/>
        protected override IEnumerable<Filter> GetFilters(ProjectResourceWorkloadChartInstanceDialogModel contextViewModel)
        {
            var patternFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            // IPackage comes first and each further type is joined by OR. This gives IPackage OR
            // ProjectGroup, or IPackage OR Pattern OR ProjectGroup when an owning pattern is set.
            var typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            if (contextViewModel.OwningPatternId != null)
            {
                typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
            }
            typeCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
            patternFilter.Condition = typeCondition;

            // The second filter, over all element collections, carries only the hierarchy
            // condition.
            var projectGroupFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            var hierarchyCondition = new CombinedCondition { CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.AND };
            // An element passes if it is in the parent hierarchy of OwningPatternHierarchicalId or
            // in the child hierarchy of OwningPatternId.Id.
            hierarchyCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId });
            hierarchyCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = contextViewModel.OwningPatternId.Id, CombinationOperatorToPreviousCondition = RiaFramework.RiaFilter.Operator.OR });
            projectGroupFilter.Condition = hierarchyCondition;

            // Both filters are returned, the type filter first.
            return new[] { patternFilter, projectGroupFilter };
        }
    }
}
