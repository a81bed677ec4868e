/*
 * Lets the user pick profiles in a dialog and adds each picked one as a new profile relationship
 * on a project group dialog. The base select-and-process command runs the browse operation named
 * by ModelServiceId and OperationId. GetFilters passes it a negated id filter built from the
 * dialog's current ProfileRshps, and the selection then goes to ProcessSelection.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectGroupDialogAddProfileRshpCommand : SelectFromDialogAndProcessCmd<ProjectGroupDialogModel, AssignableProfilesDialogModel>
    {
        #region Overrides of DataOperationCmd<ModelViewModel,EntityGridViewModel,EntityGridDialogModel>

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";

        protected override string OperationId => "BrowseAssignableProfiles";

        /// <summary>
        /// Creates one relationship item per selected element and copies the element's EntityId and
        /// TryGetName result onto it. It returns null whether or not anything was selected.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectGroupDialogModel contextViewModel, AssignableProfilesDialogModel dialogModel)
        {
            if (!dialogModel.SelectedElements.Any())
                return null;

            foreach (var profile in dialogModel.SelectedElements)
            {
                ProjectGroupDialogProfileViewModel projectGroupAssignedProfileViewModel =
                    contextViewModel.CreateItemInProfileRshps(true);
                projectGroupAssignedProfileViewModel.TargetProfileId = profile.EntityId;
                projectGroupAssignedProfileViewModel.TargetProfileName = profile.TryGetName();
            }
            return null;
        }

        protected override IEnumerable<Filter> GetFilters(ProjectGroupDialogModel contextViewModel)
        {
            yield return CreateAlreadyIncludedProfilesFilter(contextViewModel);
        }

        private Filter CreateAlreadyIncludedProfilesFilter(ProjectGroupDialogModel contextViewModel)
        {                   
            // Pipe-joins the Id of every existing relationship's TargetProfileId, so profiles 4
            // and 7 give "4|7".
            string profileIdsFilterParam = string.Join("|", contextViewModel.ProfileRshps.Select(scope => scope.TargetProfileId.Id));

            // The ElementHasIdIn predicate is negated over that id list and applied with
            // CollectionName "*" to the IElement context type.
            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = profileIdsFilterParam,
                    Negate = true
                }
            };
        }

        #endregion
    }
}
