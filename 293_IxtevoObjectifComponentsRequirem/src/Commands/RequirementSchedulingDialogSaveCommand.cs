/*
 * Saves the scheduling dialog. Execute removes the model from the view-model factory, sends its
 * settings to the dialog service's update operation through UpdateSettings, and closes the view.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementSchedulingDialogSaveCommand : ViewModelCommand<RequirementSchedulingDialogModel>
    {
        private const string RequirementDialogServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string UpdateSettingsOperationId = "UpdateRequirementSchedulingDialogSettings";

        public override void Execute(RequirementSchedulingDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            UpdateSettings(contextViewModel);
            // The view closes even when UpdateSettings returned early without sending anything.
            ViewModelService.ViewService.CloseView(contextView, true);
        }

        public void UpdateSettings(RequirementSchedulingDialogModel contextViewModel)
        {
            // Without a model or a selected target activity, no settings are sent.
            if (contextViewModel == null || contextViewModel.SelectedTargetActivityId == null)
            {
                return;
            }

            ViewModelService.ExecuteOperation(RequirementDialogServiceId, UpdateSettingsOperationId, contextViewModel, new[] { contextViewModel });

            // We don't need to save whole viewmodel
            contextViewModel.IsDirty = false;
            // IsWorking is cleared only after the update has been sent; the early return leaves it
            // as it was.
            IsWorking = false;
        }
    }
}
