/*
 * Lets the user add a derived entity type as a new node in a query hierarchy selection tree.
 * QueryDialog fills the selection dialog model from a server operation, and ProcessSelection sends
 * the chosen type to a second operation that returns the new node. Both calls go to the
 * hierarchical query service with a context entity found by GetContextEntityId. The returned node
 * is attached to the parent of the context node and checked.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandRequiredAccessRight]
    [CommandPosition(2300)]
    public class SelectQueryHierarchyEntityViewSelectDerivedEntityTypeCommand : SelectFromDialogAndProcessCmd<SelectQueryHierarchyEntityViewModel, SelectDerivedEntityTypeDialogModel>
    {
        /// <inheritdoc cref="SelectFromDialogAndProcessCmd{TCommandContext,TTDialogViewModel}.ModelServiceId" />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";

        /// <inheritdoc cref="SelectFromDialogAndProcessCmd{TCommandContext,TTDialogViewModel}.OperationId" />
        protected override string OperationId => "QuerySelectDerivedEntityTypeDialog";

        /// <summary>
        /// This is the operation ProcessSelection uses to build the new node. It differs from
        /// OperationId, which fills the selection dialog.
        /// </summary>
        protected string QueryDerivedEntityTypeOperationId => "QueryDerivedEntityType";

        /// <inheritdoc cref="SelectFromDialogAndProcessCmd{TCommandContext,TTDialogViewModel}.ProcessSelection" />
        public override IEnumerable<ViewModel> ProcessSelection(SelectQueryHierarchyEntityViewModel contextViewModel, SelectDerivedEntityTypeDialogModel dialogModel)
        {
            // If no derived type was chosen, nothing is queried or added.
            if (dialogModel.SelectedDerivedEntityType is null)
            {
                return null;
            }

            var contextDialogModel = contextViewModel.DialogModel as ViewModel;
            var contextEntityId = GetContextEntityId(contextDialogModel);
            // The context node, the chosen type and the context's dialog model are all sent to the
            // operation.
            var viewModels = new List<ViewModel> { contextViewModel, dialogModel.SelectedDerivedEntityType, contextDialogModel };

            var result = (SelectQueryHierarchyEntityViewModel) ViewModelService.ExecuteOperation(
                ModelServiceId,
                QueryDerivedEntityTypeOperationId,
                contextDialogModel,
                contextEntityId,
                viewModels,
                null);

            var parentHierarchicalViewModel = contextViewModel.ParentViewModel as SelectQueryHierarchyEntityViewModel;
            // The new node is added to the parent node's sub entities and checked. When the
            // context node's parent is not a SelectQueryHierarchyEntityViewModel, the result is
            // not attached anywhere.
            if (parentHierarchicalViewModel != null)
            {
                parentHierarchicalViewModel.AddItemToSubEntities(result);
                result.SetIsChecked(true, true);
            }

            // Returns null on every path; the new node reaches the tree only through the parent's
            // AddItemToSubEntities call.
            return null;
        }

        public override SelectDerivedEntityTypeDialogModel QueryDialog(SelectQueryHierarchyEntityViewModel contextViewModel)
        {
            var filters = GetFilters(contextViewModel);
            var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            var contextDialogModel = contextViewModel.DialogModel as ViewModel;
            var contextEntityId = GetContextEntityId(contextDialogModel);
            var selectDerivedEntityTypeViewModel = (SelectDerivedEntityTypeDialogModel) ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextDialogModel,
                contextEntityId,
                contextViewModel,
                filters,
                viewModelsToRefresh);
            // The dialog shows the context node's localized name as its navigation path.
            selectDerivedEntityTypeViewModel.LocalizedNavigationPath = contextViewModel.LocalizedName;
            return selectDerivedEntityTypeViewModel;
        }

        /// <summary>
        /// Fallback chain for the entity the queries run against, in this order: the dialog model's
        /// own entity, then its owner, then the entity and owner of the top-most view model, then
        /// the active project, and finally the active organization. Returns null if none of these
        /// is set.
        /// </summary>
        private EntityId GetContextEntityId(ViewModel contextDialogModel)
        {
            if (contextDialogModel.EntityId != null)
            {
                return contextDialogModel.EntityId;
            }

            if (contextDialogModel.OwnerEntityId != null)
            {
                return contextDialogModel.OwnerEntityId;
            }

            if (contextDialogModel.TopMostViewModel.EntityId != null)
            {
                return contextDialogModel.TopMostViewModel.EntityId;
            }

            if (contextDialogModel.TopMostViewModel.OwnerEntityId != null)
            {
                return contextDialogModel.TopMostViewModel.OwnerEntityId;
            }

            if (WorkspaceService.Instance.GetActiveProject() != null)
            {
                return WorkspaceService.Instance.GetActiveProject().EntityId;
            }

            if (WorkspaceService.Instance.GetActiveOrganization() != null)
            {
                return WorkspaceService.Instance.GetActiveOrganization().EntityId;
            }

            return null;
        }

        /// <summary>
        /// Only forwards the call to the inherited Execute, with no extra behaviour.
        /// </summary>
        public override void Execute(SelectQueryHierarchyEntityViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
