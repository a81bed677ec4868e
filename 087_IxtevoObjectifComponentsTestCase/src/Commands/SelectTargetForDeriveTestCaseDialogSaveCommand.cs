/*
 * Saves the target chosen in the derive-test-case settings dialog and closes that dialog. Execute
 * removes the dialog model from the view model factory, then sends it to the test case settings
 * service through UpdateSettings, then closes the view. UpdateSettings skips the service call when
 * there is no model or no selected target, yet the view still closes.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Update test case for derive settings command
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SelectTargetForDeriveTestCaseDialogSaveCommand : ViewModelCommand<SelectTargetForDeriveTestCaseDialogModel>
    {
        /// <summary>
        /// These two ids name the settings service and the operation that store the dialog's
        /// selected target.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSettingService";
        private const string UpdateSettingsOperationId = "UpdateSelectTargetWithOptionForTestCaseSettings";

        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SelectTargetForDeriveTestCaseDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            this.UpdateSettings(contextViewModel);

            ViewModelService.ViewService.CloseView(contextView, true);
        }

        /// <summary>
        /// Updates the settings
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public void UpdateSettings(SelectTargetForDeriveTestCaseDialogModel contextViewModel)
        {
            if (contextViewModel == null || contextViewModel.SelectedTargetId == null)
            {
                return;
            }

            // The dialog model is both the context of the operation and its single argument.
            ViewModelService.ExecuteOperation(
                SettingServiceId,
                UpdateSettingsOperationId,
                contextViewModel,
                new[] { contextViewModel });

            // Runs only after the update returns: the model is marked clean and the command's
            // working flag is reset.
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
        }
    }
}
