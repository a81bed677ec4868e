/*
 * Lets the user pick project users from a selection dialog and adds each one as a new member of
 * the project group being edited. GetFilters keeps existing members out of the selection, and
 * ProcessSelection turns each picked element into a member view model added directly to the group
 * dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogAddMemberProjectUsersCommand : SelectFromDialogAndProcessCmd<ProjectGroupDialogModel, AssignableUsersDialogModel>
    {
        /// <summary>
        /// Service and operation that the base dialog command works with to browse assignable
        /// project users.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseProjectUsers";

        public override IEnumerable<ViewModel> ProcessSelection(ProjectGroupDialogModel contextViewModel, AssignableUsersDialogModel dialogModel)
        {
            // An empty selection adds nothing; both exits return null because the members are
            // added to the dialog directly instead of being returned.
            if (dialogModel.SelectedElements.Any() == false)
            {
                return null;
            }

            foreach (var selectedElement in dialogModel.SelectedElements)
            {
                var assignableUserVm = selectedElement as AssignableUserViewModel;

                var newMemberVm = new ProjectGroupDialogProjectGroupMemberViewModel();
                // Each new member is initialized against the group's entity id before its user is
                // set.
                newMemberVm.InitNew(contextViewModel.EntityId);

                // The member's project user is queried by the selected element's entity id, not
                // taken from the dialog element itself.
                newMemberVm.MemberProjectUser = ViewModelService.QueryViewModel<ProjectGroupDialogProjectUserViewModel>(selectedElement.EntityId);
                // Elements that are not AssignableUserViewModel get an availability of 0.
                newMemberVm.RelativeAvailability = assignableUserVm?.RelativeAvailability ?? 0d;

                contextViewModel.AddItemToProjectGroupMembers(newMemberVm);
            }

            return null;
        }

        protected override IEnumerable<Filter> GetFilters(ProjectGroupDialogModel contextViewModel)
        {
            // Members without a project user are skipped; the ids of the rest are joined with "|",
            // e.g. ids A and B give "A|B".
            var alreadyIncludedIds = string.Join("|", contextViewModel.ProjectGroupMembers.Where(m => m.MemberProjectUser != null).Select(m => m.MemberProjectUser.EntityId.Id));

            var projectUserByIdFilter = new Filter
                { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };

            // Negate inverts the ElementHasIdIn predicate, so the dialog lists only elements whose
            // id is not among the current members.
            projectUserByIdFilter.Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = alreadyIncludedIds, Negate = true };
            yield return projectUserByIdFilter;
        }
    }
}
