/*
 * Opens the use case dialog from the slicing pane as a floating pane, for users with read access.
 * SetupDialog makes the dialog read-only when the user lacks write access.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseSlicingPaneEditUseCaseCommand
        : UpdateViewWithDialogCmd<UseCaseSlicingPaneModel, UseCaseDialogModel>
    {
        public override void Execute(UseCaseSlicingPaneModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            // A null dialog from QueryDialog ends the command without opening a pane.
            if (dialogModel == null) { return; }

            try
            {
                WpfViewService.PaneService.OpenFloatingPane(dialogModel, false, null);

            }
            finally
            {
                // OnDisposeDialog runs in finally, once OpenFloatingPane returns or throws, so the
                // dialog model is disposed in both cases.
                OnDisposeDialog(dialogModel);
            }

        }

        protected override void SetupDialog(UseCaseSlicingPaneModel contextViewModel, UseCaseDialogModel dialogModel)
        {
            dialogModel.SetParentViewModel(contextViewModel);
            // The dialog is parented to the slicing pane first. Without write access it is forced
            // read-only; otherwise IsReadOnly keeps its current value.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
