/*
 * Creates a QueryInstanceReference in a package from a query instance that the user selects.
 * InitDialog runs the browser service's QueryBrowserForSelectElementsOrActivitiesFromProjects
 * operation with the filters from GetFilters to get the selection dialog model. InsertDialogModel
 * takes the first selected element and requires it to be a SystemQueryViewModel. It then inserts a
 * new QueryReferenceViewModel that points at that element and uses the package as context. Execute
 * only defers to the GenericCreateViewWithDialogCmd base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Targets packages at menu position 300 and declares QueryInstanceReference as the type it
    /// creates.
    /// </summary>
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandPosition(300)]
    [CommandCreatingTypes(typeof(QueryInstanceReference))]
    public class PackageCommandsCreateQueryInstanceReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override SelectElementsOrActivitiesFromProjectsDialogModel InitDialog(ViewModel contextViewModel)
        {
            // The refresh list, holding only the context view model, is passed straight into the
            // browser operation.
            List<ViewModel> refreshViewModels = GetViewModelsToRefresh(contextViewModel);
            // The direct cast throws InvalidCastException if the operation returns some other
            // non-null type, while a null result passes through as null.
            return (SelectElementsOrActivitiesFromProjectsDialogModel)ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService",
                "QueryBrowserForSelectElementsOrActivitiesFromProjects",
                contextViewModel,
                DevianceContextEntityId,
                Enumerable.Empty<ViewModel>(),
                GetFilters(),
                refreshViewModels,
                false,
                null);
        }

        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel, bool executeAsync)
        {
            // A null selection list does nothing, but an empty list makes FirstOrDefault return
            // null and so triggers the localized exception below.
            if (dialogModel.SelectedElements != null)
            {
                // Only the first selected element is used, and any further selections are ignored.
                SystemQueryViewModel systemQueryViewModel = dialogModel.SelectedElements.FirstOrDefault() as SystemQueryViewModel;

                // Raised with the QueryInstanceReference_Message_SelectQueryInstance text when the
                // first selection is missing or is not a SystemQueryViewModel.
                if (systemQueryViewModel == null)
                    throw new Exception(LocalizationService.BuildMessage("QueryInstanceReference_Message_SelectQueryInstance"));

                QueryReferenceViewModel queryReference = new QueryReferenceViewModel();
                // DevianceContextEntityId is used both for InitNew and as ContextPackageId, which
                // ties the reference to the package the command ran on.
                queryReference.InitNew(DevianceContextEntityId);
                queryReference.ContextPackageId = DevianceContextEntityId;
                // The reference stores only the selected query instance's entity id, not the view
                // model.
                queryReference.QueryInstanceId = systemQueryViewModel.EntityId;
                // Inserts the new reference and queries its result as a
                // SystemQueryReferenceViewModel.
                ViewModelService.InsertViewModelAndQueryResult<SystemQueryReferenceViewModel>(queryReference, 0, null);
            }
        }

        /// <summary>
        /// Builds the filters for the selection dialog. One keeps packages whose hierarchy holds an
        /// element with the QueryInstance stereotype, and one keeps elements of four types. It then
        /// appends whatever the two without-templates extension methods add for the context entity.
        /// </summary>
        private IEnumerable<Filter> GetFilters()
        {
            List<Filter> filters = new List<Filter>();
            Filter packageFilter = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "QueryInstance",
                }
            };
            CombinedCondition semanticCondition = new CombinedCondition();
            // The first sub-condition has no combination operator, and each later one is
            // OR-combined with the one before it. An element therefore matches when it is an
            // Organization, a Project, an IPackage or a QueryInstance.
            semanticCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(Organization).FullName,
            });
            semanticCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(Project).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            semanticCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(IPackage).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            semanticCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(QueryInstance).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            Filter semanticFilter = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
                Condition = semanticCondition
            };
            filters.Add(packageFilter);
            filters.Add(semanticFilter);
            // Both extension calls receive the package id, so their filters are computed relative
            // to the command's context.
            filters.AddOrganizationsWithoutTemplatesFilter(DevianceContextEntityId);
            filters.AddProjectsWithoutTemplatesFilter(DevianceContextEntityId);
            return filters;
        }

        /// <summary>
        /// Keeps the base class's async decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
