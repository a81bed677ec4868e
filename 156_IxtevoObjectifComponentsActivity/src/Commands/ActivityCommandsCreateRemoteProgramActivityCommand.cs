/*
 * Offers a create command for activity contexts that opens a dialog for referencing an activity
 * from a remote project. IsVisible and CanExecute decide whether the command is offered. Execute
 * asks QueryViewModelToProceed for the dialog model and shows it. QueryViewModelToProceed
 * re-checks the parent activity and then builds the dialog with its project-selection step already
 * shown. IsMilestone is the shared test for both the visibility check and the validation: a
 * stereotype hierarchy counts as a milestone when one of its '|'-separated parts is exactly
 * "Milestone".
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command ActivityCommandsCreateRemoteProgramActivityCommand.
    /// </summary>
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    public class ActivityCommandsCreateRemoteProgramActivityCommand : GenericProceedToNextViewCmd<SelectRemoteActivityDialogModel>, IGenericConfigurableCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Any exception thrown while QueryViewModelToProceed validates the parent propagates
            // from here, so no dialog is shown in that case.
            SelectRemoteActivityDialogModel dialogModel = QueryViewModelToProceed(contextViewModel);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The context view model types are tested in this order and the first match decides.
            // Each branch requires an ActivityKind of Activity and a hierarchy that is not a
            // milestone.
            if (contextViewModel is PatternActivityViewModel pbsItem)
            {
                return pbsItem.ActivityKind == ActivityKind.Activity && !IsMilestone(pbsItem.StereoTypeHierarchy);
            }

            if (contextViewModel is ActivityRealizeActivityViewModel pbsItemRealize)
            {
                return pbsItemRealize.ActivityKind == ActivityKind.Activity && !IsMilestone(pbsItemRealize.StereoTypeHierarchy);
            }

            if (contextViewModel is ActivityViewModel realizeActivityItem)
            {
                return realizeActivityItem.ActivityKind == ActivityKind.Activity && !IsMilestone(realizeActivityItem.StereoTypeHierarchy);
            }

            if (contextViewModel is ActivityTreeViewModel endPointRealizeActivityItem)
            {
                return endPointRealizeActivityItem.ActivityKind == ActivityKind.Activity && !IsMilestone(endPointRealizeActivityItem.StereoTypeHierarchy);
            }

            // For any other context, the command falls back to the cached stereotype of the
            // context entity and is hidden only when that stereotype is a milestone.
            return !IsDevianceEntityMilestone();
        }


        public override SelectRemoteActivityDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The parent is re-read by DevianceContextEntityId rather than taken from
            // contextViewModel, and a null result is reported as a deleted entity.
            var parentActivity = ViewModelService.QueryViewModel<ActivityInfoViewModel>(DevianceContextEntityId);
            if (parentActivity == null)
                throw new Exception("MultiUserException_EntityDeleted");

            if (parentActivity.ActivityKind != ActivityKind.Activity)
                throw new Exception("ActivityCommands_Exception_ActivityCommandsCreateProgramActivityCommand");

            if (IsMilestone(parentActivity.StereoTypeHierarchy))
                throw new Exception("ActivityComponent_Exceptions_ActivityCannotBeCreatedBelowMilestone");

            // The dialog model is built only after all three checks pass. The project-selection
            // view is initialised with the dialog as its parent and shown as the first step.
            var parent = base.QueryViewModelToProceed(contextViewModel);
            var selectRemoteProjectViewModel = ViewModelService.InitViewModel<SelectRemoteProjectViewModel>(parent);
            parent.ShowSelectRemoteProjectViewModel(selectRemoteProjectViewModel);
            return parent;
        }

        private bool IsMilestone(string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return false;
            }

            // Example: "Activity|Milestone" splits into two items and returns true, while
            // "Activity|MilestoneTask" returns false because only whole items are compared,
            // case-sensitively.
            var hierarchyItems = stereoTypeHierarchy.Split('|');
            return hierarchyItems.Contains("Milestone");
        }

        private bool IsDevianceEntityMilestone()
        {
            var stereoType = StereoTypeCacheHelper.GetCachedStereoTypeById(DevianceContextEntityId.StereoTypeId);

            var hierarchy = stereoType?.StereoTypeHierarchy;

            // A missing stereotype, or a null, empty or whitespace-only hierarchy, yields false,
            // so the command stays visible.
            return !string.IsNullOrWhiteSpace(hierarchy) && IsMilestone(hierarchy);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null check comes before EntityId is read. The type-level create check is made
            // against the Activity entity type name.
            return base.CanExecute(contextViewModel)
                   && contextViewModel != null
                   && contextViewModel.EntityId.HasCreateAccessKind()
                   && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");
        }
    }
}
