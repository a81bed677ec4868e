/*
 * Opens the initial values dialog for a reference property. It makes the dialog read-only when the
 * dialog model reports no write access. The other overrides only call the base.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Bound to ReferenceProperty entities at position 300, and requires write access.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
    [CommandPosition(300)]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    public class ReferencePropertyCommandsEditInitialValuesCommand : GenericUpdateViewWithDialogCmd<BlockViewModels.ReferencePropertyInitialValuesDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReferencePropertyInitialValuesDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, ReferencePropertyInitialValuesDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // The check follows base.SetupDialog, so it sees the dialog model after the base
            // setup.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
