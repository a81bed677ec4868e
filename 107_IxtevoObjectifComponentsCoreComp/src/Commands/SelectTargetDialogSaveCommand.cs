/*
 * Saves the select-target dialog. Execute removes the dialog model from the view-model factory,
 * then sends the model to the setting service's update operation, then closes the view. When no
 * target is selected, nothing is saved, but the view still closes.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [CommandPosition(100)]
    public class SelectTargetDialogSaveCommand : ViewModelCommand<SelectTargetDialogModel>
    {
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string UpdateSettingsOperationId = "UpdateSelectTargetSettings";

        public override void Execute(SelectTargetDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            UpdateSettings(contextViewModel);
            ViewModelService.ViewService.CloseView(contextView, true);
        }

        public void UpdateSettings(SelectTargetDialogModel contextViewModel)
        {
            // Without a model or a selected target there is nothing to save, so the dirty flag
            // stays set and IsWorking is not touched.
            if (contextViewModel == null || contextViewModel.SelectedTargetId == null)
            {
                return;
            }
            // Update user settings
            ViewModelService.ExecuteOperation(
                SettingServiceId,
                UpdateSettingsOperationId,
                contextViewModel,
                new[] { contextViewModel },
                Enumerable.Empty<ViewModel>());

            // These two flags are reset only after the operation call returns.
            contextViewModel.IsDirty = false;
            IsWorking = false;
        }
    }
}
