/*
 * Saves the group dialog and replaces it in the same window with a fresh dialog model. The
 * view-bound Execute calls the model-only overload, then swaps the window's data context to the
 * new model and focuses that model's first element.
 */
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class DashBoardGroupDialogSaveAndNewCommand : ViewModelCommand<DashBoardGroupDialogModel>
    {
        public override void Execute(DashBoardGroupDialogModel contextViewModel, object contextView)
        {
            DashBoardGroupDialogModel newModel = Execute(contextViewModel);
            PaneService.ChangeWindowDataContext(contextViewModel, newModel);

            PaneService.FocusFirstElement(newModel);
        }

        public DashBoardGroupDialogModel Execute(DashBoardGroupDialogModel dialogModel)
        {
            // The service saves the current dialog and returns the next model; IsDirty is cleared
            // on the old model only after that call returns.
            DashBoardGroupDialogModel newModel = DashBoardGroupDialogService.SaveAndInitNewDashBoardGroup(dialogModel);
            dialogModel.IsDirty = false;
            return newModel;
        }
    }
}
