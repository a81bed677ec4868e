/*
 * Save command for the select-target-and-stereotype dialog. Execute removes the dialog model from
 * the view model factory and passes it to the setting service's
 * UpdateSelectTargetAndStereoTypeSettings operation, run in the context of the selected target. It
 * then closes the view. UpdateSettings is public and also clears the model's dirty flag and the
 * command's IsWorking state once the operation call returns.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaAccessScopes;


    /// <summary>
    /// Save the selection
    /// </summary>
    [CommandPositionAttribute(300)]
    [CommandRequiredAccessRightAttribute()]
    [IsSessionContextIndependentAttribute()]
    public class SelectTargetAndStereoTypeDialogSaveCommand : ViewModelCommand<SelectTargetAndStereoTypeDialogModel>
    {
        const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        const string UpdateSettingsOperationId = "UpdateSelectTargetAndStereoTypeSettings";

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="contextView"></param>
        public override void Execute(SelectTargetAndStereoTypeDialogModel contextViewModel, object contextView)
        {
            // The view is closed even when UpdateSettings returns early without saving.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            UpdateSettings(contextViewModel);
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Updates the settings
        /// </summary>
        /// <param name="contextViewModel"></param>
        public void UpdateSettings(SelectTargetAndStereoTypeDialogModel contextViewModel)
        {
            // Without a model or a selected target nothing is sent and the dirty flag is left
            // unchanged.
            if (contextViewModel == null || contextViewModel.SelectedTargetId == null)
            {
                return;
            }

            // A new context view model built from the selected target, not the dialog model, is
            // the context for the setting operation; the dialog model goes in the argument array.
            var workspaceViewModel = new EntityContextViewModel();
            workspaceViewModel.Init(contextViewModel.SelectedTargetId);

            ViewModelService.ExecuteOperation(SettingServiceId, UpdateSettingsOperationId, workspaceViewModel, new[] { contextViewModel });
            // Reset only after ExecuteOperation returns; if it throws, both flags keep their
            // values.
            contextViewModel.IsDirty = false;
            IsWorking = false;

        }
    }
}
