/*
 * Schedules a requirement onto an activity. Execute resolves the requirement from the context and
 * gets a scheduling dialog model from InitSchedulingDialog, which asks the requirement dialog
 * service for it with Activity as the target type. Once the user confirms, ScheduleRequirement
 * passes that dialog model to the requirement service's
 * AddRealizeRequirementAndCreateRequirementReference operation. Each service call runs under a
 * wait cursor that a finally block resets. Exceptions raised in Execute go to ErrorProvider
 * instead of the caller, and the command is visible only when the activity component is in the
 * product.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// These attributes place the command at position 2700, bind it to Requirement entities,
    /// declare ActivityRealizeReqRship as a type it creates, and require only read access.
    /// </summary>
    [CommandPosition(2700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Read)]
    public class RequirementCommandsScheduleRequirementCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Each operation ID is always passed together with its own service ID, so these pairs must
        /// stay matched: 19 with 20, and 22 with 23.
        /// </summary>
        private const string RequirementServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string AddRealizeRequirementAndCreateRequirementReferenceOperationId = "AddRealizeRequirementAndCreateRequirementReference";

        private const string RequirementDialogServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string QueryRequirementSchedulingDialogOperationId = "QueryRequirementSchedulingDialogWithSettings";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // When the command is invoked on a tree node, the node's Requirement replaces the
                // context. The dialog query and the scheduling operation then both receive the
                // requirement view model, not the node.
                var reqNodeVm = contextViewModel as RequirementNodeViewModel;
                if (reqNodeVm != null)
                {
                    contextViewModel = reqNodeVm.Requirement;
                }

                var scheduleDialog = InitSchedulingDialog(contextViewModel);

                // This overload returns the dialog outcome as a bool. Scheduling runs only when it
                // is true, so cancelling changes nothing.
                if (ViewModelService.ViewService.ShowDialog(scheduleDialog, contextView))
                {
                    ScheduleRequirement(contextViewModel, scheduleDialog);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog query, the dialog itself or the scheduling operation are
                // recorded by ErrorProvider instead of propagating.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public RequirementSchedulingDialogModel InitSchedulingDialog(ViewModel contextViewModel)
        {
            // The wait cursor is forced before the try. That way the finally block resets it even
            // if the service call throws or the cast to RequirementSchedulingDialogModel fails.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            RequirementSchedulingDialogModel schedulingDialog;
            try
            {
                // Create setting for target activity
                var selectTargetSettings = new SelectTargetSettingViewModel();
                // The setting names Activity as the target entity type. It is the only entry in
                // the settings array, and the call passes no filters, no extra view models and
                // false.
                selectTargetSettings.InitNew();
                selectTargetSettings.Name = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

                schedulingDialog = (RequirementSchedulingDialogModel)ViewModelService.ExecuteOperation(RequirementDialogServiceId,
                                                                                                     QueryRequirementSchedulingDialogOperationId,
                                                                                                     contextViewModel,
                                                                                                     DevianceContextEntityId,
                                                                                                     new[] {selectTargetSettings},
                                                                                                     Enumerable.Empty<Filter>(),
                                                                                                     Enumerable.Empty<ViewModel>(),
                                                                                                     false,
                                                                                                     null);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            return schedulingDialog;
        }

        public void ScheduleRequirement(ViewModel contextViewModel, RequirementSchedulingDialogModel schedulingDialog)
        {
            // If the user confirmed without choosing an activity, nothing happens. Otherwise the
            // whole dialog model, carrying the selected activity ID, becomes the operation's
            // input.
            if (schedulingDialog.SelectedTargetActivityId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {
                    if (schedulingDialog.SelectedTargetActivityId != null)
                    {
                        ViewModelService.ExecuteOperation(RequirementServiceId, 
                                                          AddRealizeRequirementAndCreateRequirementReferenceOperationId, 
                                                          contextViewModel,
                                                          DevianceContextEntityId,
                                                          new[] {schedulingDialog},
                                                          Enumerable.Empty<ViewModel>(),
                                                          false,
                                                          null);
                    }
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // The base visibility rule and the product check must both pass.
            return base.IsVisible(contextViewModel) && IsAvailableInProductConfiguration();
        }

        public override bool IsAvailableInProductConfiguration()
        {
            return ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent");
        }
    }
}
