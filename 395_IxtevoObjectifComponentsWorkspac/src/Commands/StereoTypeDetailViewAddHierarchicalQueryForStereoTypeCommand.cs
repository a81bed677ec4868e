/*
 * Adds a hierarchical query to the list of queries available for a stereotype. Execute first
 * checks for an active organization and, if there is one, queries the organization browser and
 * stops there. Otherwise it uses the project browser of the active project, and with neither it
 * does nothing. QueryDialog builds the dialog from the filters in GetFilters and registers the
 * hierarchical query view model type as the only valid selection. ShowDialogAndProcessResult shows
 * the dialog, adds a valid selection on OK and always removes the dialog model from the factory
 * afterwards. CanExecute needs an editable view model that allows assignment and has an execution
 * kind context, which the filters use as a parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [CommandPosition(5900)]
	[CommandRequiredAccessRight]
	public class StereoTypeDetailViewAddHierarchicalQueryForStereoTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
    {
        /// <summary>
        /// Predicate that keeps only queries matching the view model's execution kind context.
        /// </summary>
        private const string HierarchicalQueryHasExecutionKindContextPredicate = "HierarchicalQueryHasExecutionKindContext";

        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Browser operation used when an organization is active.
        /// </summary>
        private const string OrgOperationId = "QueryOrganizationBrowserForSelectElement";

        /// <summary>
        /// Full type name registered on the dialog as the only valid selection.
        /// </summary>
        private const string HierarchicalQueryViewModelType =
            "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemHierarchicalQueryViewModel";

        /// <summary>
        /// Browser operation used for the active project when no organization is active.
        /// </summary>
        private const string ProjectOperationId = "QueryBrowser";

        public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
        {
            GetFilters(contextViewModel);

            var org = WorkspaceService.GetActiveOrganization();
            // An organization takes precedence, and the return keeps the project dialog from also
            // opening.
            if (org != null)
            {
                var dialogModel = QueryDialog<SelectOrganizationElementDialogModel>
                    (contextViewModel, OrgOperationId, org);
                ShowDialogAndProcessResult(contextViewModel, dialogModel, contextView);
                return;
            }

            var activeProject = WorkspaceService.GetActiveProject();
            if (activeProject != null)
            {
                var dialogModel = QueryDialog<SelectElementDialogModel>
                    (contextViewModel, ProjectOperationId, activeProject);
                ShowDialogAndProcessResult(contextViewModel, dialogModel, contextView);
            }
        }

        public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // The execution kind context must be non-null because GetFilters passes it as the
            // predicate parameter for selectable queries.
            return !contextViewModel.IsReadOnly && contextViewModel.CanAssignHierarchicalQueries &&
                contextViewModel.HierarchicalQueryExecutionKindContext != null;
        }

        /// <summary>
        /// Builds three filters: which queries are selectable, which element types appear in the
        /// tree, and which packages are worth descending into.
        /// </summary>
        private IList<Filter> GetFilters(StereoTypeDetailViewModel contextViewModel)
        {
            // CreateFilter's default collection name is "*", so this applies to every collection
            // of a package and prunes packages with no HierarchicalQuery stereotype in their
            // hierarchy.
            var hierarchicalQueryCollectionFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
            InitCombinedCondition(hierarchicalQueryCollectionFilter).AddAnyElementInHierarchyHasStereotypeCondition
                ("HierarchicalQuery", false);

            var selectElementDialogHierarchicalQueryFilter =
                CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement");
            // Elements shown in the tree are restricted to packages OR hierarchical queries.
            InitCombinedCondition(selectElementDialogHierarchicalQueryFilter).AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", false)
                .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery",
                    Operator.OR, false);

            var selectableHierarchicalQueryFilter =
                CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery");
            // Hierarchical queries must have the execution kind context of the stereotype being
            // edited.
            var conditionBase = InitCombinedCondition(selectableHierarchicalQueryFilter);
            conditionBase.AddSubCondition(new PredicateCondition
            {
                PredicateType = HierarchicalQueryHasExecutionKindContextPredicate,
                Param = contextViewModel.HierarchicalQueryExecutionKindContext
            });

            // Queries already assigned are excluded through a negated ElementHasIdIn condition
            // ANDed with the previous one. The ids are joined with "|", so assigned ids A and B
            // give the parameter "A|B". The condition is skipped entirely when nothing is assigned
            // yet.
            if (contextViewModel.AvailableHierarchicalQueries.Count > 0)
            {
                var hierarchicalQueryIds = contextViewModel.AvailableHierarchicalQueries
                    .Select(hq => hq.HierarchicalQueryId.Id).ToList();
                conditionBase.AddSubCondition(new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Negate = true,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Param = string.Join("|", hierarchicalQueryIds)
                });
            }

            return new List<Filter>
            {
                selectableHierarchicalQueryFilter,
                selectElementDialogHierarchicalQueryFilter,
                hierarchicalQueryCollectionFilter
            };
        }

        /// <summary>
        /// Runs the browser operation with empty context and input lists and the filters from
        /// GetFilters, then returns null if the operation produced no dialog model. The direct cast
        /// throws InvalidCastException if the operation returns another type.
        /// </summary>
        private TDialogModel QueryDialog<TDialogModel>(StereoTypeDetailViewModel contextViewModel,
            string operationId, ViewModel executionContextViewModel)
            where TDialogModel : ViewModel, IBrowserWithSelectionValidation
        {
            var contextViewModels = new List<ViewModel>();
            var viewModelFilters = GetFilters(contextViewModel);
            var inputViewModels = new List<ViewModel>();
            var dialogModel = (TDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
                operationId, executionContextViewModel, contextViewModels, viewModelFilters, inputViewModels);

            if (dialogModel == null)
            {
                return null;
            }

            dialogModel.AddValidViewModelTypeByFullName(HierarchicalQueryViewModelType);
            // Reset is disabled on the dialog.
            dialogModel.IsResetDisabled = true;

            return dialogModel;
        }

        /// <summary>
        /// A null dialog model is ignored. The selection is processed only when the dialog closes
        /// with OK.
        /// </summary>
        private void ShowDialogAndProcessResult<TDialogModel>(StereoTypeDetailViewModel contextViewModel,
            TDialogModel dialogModel, object contextView)
            where TDialogModel : ViewModel, IBrowserWithSelectionValidation
        {
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                var isDialogOk = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                if (isDialogOk)
                {
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // In finally so the dialog model leaves the factory even when showing the dialog
                // or processing the selection throws.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        private void ProcessSelection<TDialogModel>(StereoTypeDetailViewModel contextViewModel, TDialogModel dialogModel)
            where TDialogModel : ViewModel, IBrowserWithSelectionValidation
        {
            // An invalid selection, such as a package, adds nothing.
            if (!dialogModel.SelectionIsValid)
            {
                return;
            }

            contextViewModel.AddHierarchicalQueryToAvailableHierarchicalQueriesCollection(dialogModel.SelectedElement);
        }

        /// <summary>
        /// The default collection name "*" makes the filter apply to every collection of the
        /// context type.
        /// </summary>
        private static Filter CreateFilter(string contextType, string collectionName = "*")
        {
            return new Filter
            {
                ContextType = contextType,
                CollectionName = collectionName
            };
        }

        /// <summary>
        /// Attaches a new empty combined condition to the filter and returns it so callers can add
        /// sub-conditions.
        /// </summary>
        private static CombinedCondition InitCombinedCondition(Filter filter)
        {
            var condition = new CombinedCondition();
            filter.Condition = condition;
            return condition;
        }
    }
}
