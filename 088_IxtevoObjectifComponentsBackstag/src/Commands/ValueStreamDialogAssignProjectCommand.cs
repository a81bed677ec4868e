/*
 * Lets the user pick an existing project in a selection dialog and assign it to the value stream
 * being edited. The overrides give the base selection command the browser service and query
 * operation, a dialog that accepts project view models and a filter list, and ProcessSelection
 * then handles the chosen element. Choosing an organization adds a type-mismatch error and assigns
 * nothing, while choosing a project loads it into the dialog and marks it as newly assigned.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ValueStreamDialogAssignProjectCommand : SelectFromDialogAndProcessCmd<ValueStreamDialogModel, SelectOrganizationOrProjectDialogModel>
    {
        /// <summary>
        /// Service and operation used for the browser query behind the selection dialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForSelectOrganizationOrProject";
            }
        }
        
        public override IEnumerable<ViewModel> ProcessSelection(ValueStreamDialogModel contextViewModel, SelectOrganizationOrProjectDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            ViewModel value = dialogModel.SelectedElement;
            if (value == null)
            {
                return null;
            }

            // Organizations can be browsed but not assigned. The check compares the exact entity
            // type id string, so any other type goes on to assignment.
            if (value.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("ValueStream_Exception_TypeMismatch"), string.Empty));
                return null;
            }

            // The selected entity's id is loaded as a ValueStreamDialogProjectViewModel, and the
            // flag marks an assignment of an existing project, which the reset command clears
            // again.
            contextViewModel.ValueStreamProject = ViewModelService.QueryViewModel<ValueStreamDialogProjectViewModel>(value.EntityId);
            contextViewModel.IsProjectNewAssignedCreated = true;

            return null;
        }

        public override SelectOrganizationOrProjectDialogModel QueryDialog(ValueStreamDialogModel contextViewModel)
        {
            var dialogModel = base.QueryDialog(contextViewModel);
            dialogModel.AddValidViewModelType(typeof(SelectOrganizationOrProjectProjectViewModel));

            return dialogModel;
        }

        protected override IEnumerable<Filter> GetFilters(ValueStreamDialogModel contextViewModel)
        {
            // Outer filter: across all collections of IElement, keep packages, organizations or
            // projects. The OR operators join the second and the third condition to the one before
            // each.
            Filter outerFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            CombinedCondition innerCondition = new CombinedCondition();
            innerCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            innerCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CombinationOperatorToPreviousCondition = Operator.OR });
            innerCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CombinationOperatorToPreviousCondition = Operator.OR });

            outerFilter.Condition = innerCondition;

            // Projects in the Projects collection are kept only when ProjectIsInValueStream is
            // false, because Negate inverts the predicate, so a project already in a value stream
            // is not offered.
            Filter filterT3Template = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CollectionName = "Projects" };

            filterT3Template.Condition = new PredicateCondition { PredicateType = "ProjectIsInValueStream", Negate = true };
            List<Filter> filters = new List<Filter> { outerFilter, filterT3Template };

            // FilterExtensions helpers append more filters to the same list, each given the
            // dialog's owner entity id.
            FilterExtensions.AddOrganizationsWithoutTemplatesFilter(filters, contextViewModel.OwnerEntityId);
            FilterExtensions.AddProjectsWithoutTemplatesFilter(filters, contextViewModel.OwnerEntityId);

            FilterExtensions.AddElementHasIdsFilter(
                filters,
                new List<string> { contextViewModel.OwnerEntityId.Id },
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                "Projects");

            return filters;
        }

        /// <summary>
        /// Disabled when there is no dialog or the dialog is read-only.
        /// </summary>
        public override bool CanExecute(ValueStreamDialogModel contextViewModel)
        {
            return contextViewModel != null && !contextViewModel.IsReadOnly;
        }
    }
}
