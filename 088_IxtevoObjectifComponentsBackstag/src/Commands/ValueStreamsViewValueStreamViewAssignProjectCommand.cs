/*
 * Assigns a project to an existing value stream row in the value streams view. The command opens a
 * browser dialog for picking an organization or project, and GetFilters restricts it to projects
 * that are in no value stream. It then calls the AssignProjectToValueStream operation of the value
 * stream service synchronously with the row and the chosen project. Picking an organization is
 * refused with a localized error, and CanExecute requires write access on the row's entity.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand ValueStreamsViewValueStreamViewAssignProjectCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ValueStreamsViewValueStreamViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ValueStreamsViewValueStreamViewAssignProjectCommand : SelectFromDialogAndProcessCmd<ValueStreamsViewValueStreamViewModel, SelectOrganizationOrProjectDialogModel>
    {
        /// <summary>
        /// These two ids name the browser query operation that fills the selection dialog. The
        /// assignment itself goes through the separate service and operation ids below.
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

        private string AssignValueStreamProjectModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ValueStreamService";

        private string AssignValueStreamProjectOperationId => "AssignProjectToValueStream";

        public override IEnumerable<ViewModel> ProcessSelection(ValueStreamsViewValueStreamViewModel contextViewModel, SelectOrganizationOrProjectDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }
            ViewModel viewModel = dialogModel.SelectedElement;
            if (viewModel == null)
            {
                return null;
            }
            // The check compares the full entity type name. An organization here produces an error
            // entry and no call to the service.
            if (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                // Cannot assign a project that is an organization
                ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("ValueStream_Exception_TypeMismatch"), string.Empty));
                return null;
            }
            // The selected element is wrapped in a new SimpleElementViewModel initialised with
            // only its entity id, so the service gets the id and not the browser's row model.
            var project = new SimpleElementViewModel();
            project.Init(viewModel.EntityId, null);

            // The operation runs with executeAsync false, so the assignment finishes before this
            // method returns. An empty sequence is passed as the remaining ViewModel argument.
            ViewModelService.ExecuteOperation(this.AssignValueStreamProjectModelServiceId, this.AssignValueStreamProjectOperationId,
                              contextViewModel, project, Enumerable.Empty<ViewModel>(), executeAsync: false);

            // Null is returned on every path, so the assignment is carried out only by the
            // operation call.
            return null;
        }

        public override SelectOrganizationOrProjectDialogModel QueryDialog(ValueStreamsViewValueStreamViewModel contextViewModel)
        {
            var dialog = base.QueryDialog(contextViewModel);
            // Registers project rows as a valid selection type, next to the organizations and
            // packages that the type filter also lists.
            dialog.AddValidViewModelType(typeof(SelectOrganizationOrProjectProjectViewModel));
            return dialog;
        }

        protected override IEnumerable<Filter> GetFilters(ValueStreamsViewValueStreamViewModel contextViewModel)
        {
            // The three IsOfType conditions are chained with OR, admitting packages, organizations
            // and projects from any collection of IElement.
            var typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            var projectFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = typeCondition
            };

            // Unlike the create dialog's command, this negated ProjectIsInValueStream check has no
            // removal queue exception, so any project that the stored data places in a value
            // stream is hidden.
            var hierarchyFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new PredicateCondition
                {
                    PredicateType = "ProjectIsInValueStream",
                    Negate = true
                }
            };

            var filters = new List<Filter>
            {
                projectFilter,
                hierarchyFilter,
            };
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);

            // The owner's id is passed as a one-element list, together with the Project type and
            // the Projects collection, to the id filter helper.
            var ownerProjectId = new List<string>() { contextViewModel.OwnerEntityId.Id };
            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddElementHasIdsFilter(ownerProjectId,
                                           "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                                           "Projects");
            return filters;
        }

        public override bool CanExecute(ValueStreamsViewValueStreamViewModel contextViewModel)
        {
            // Both the row and its entity id must exist, and the entity id must report write
            // access, matching the Write access right on the class.
            return contextViewModel != null && contextViewModel.EntityId != null && contextViewModel.EntityId.HasWriteAccessKind();
        }
    }
}
