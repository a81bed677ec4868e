/*
 * Shows a system context element history entry in a SystemContextElementDialogModel dialog forced
 * into read-only mode, then removes that dialog model from the factory once the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands {
    [CommandPositionAttribute(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SystemContextElementHistoryEntryShowCommand :
        ProceedToNextViewCmd<SystemContextElementHistoryEntryModel, SystemContextElementDialogModel> {
        public override SystemContextElementDialogModel QueryViewModelToProceed(SystemContextElementHistoryEntryModel contextViewModel) {
            // The dialog model is queried with the default QueryBehaviour value, and IsReadOnly is
            // set before it is returned, so the history entry cannot be edited through the dialog.
            var systemContextDialogModel = ViewModelService.QueryViewModel<SystemContextElementDialogModel>(contextViewModel, default(QueryBehaviour));
            systemContextDialogModel.IsReadOnly = true;
            return systemContextDialogModel;
        }

        protected override void ShowView(SystemContextElementDialogModel viewModelToShow) {
            // The callback ignores the dialog result, so the dialog model is removed from the
            // factory on every close.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
