/*
 * Opens the detail dialog for a BlockOperation through the generic update-with-dialog base
 * command, marked as the default command for that entity type. After the base sets the dialog up,
 * a dialog without write access is switched to read-only, so the same dialog also serves for
 * viewing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Opens detail window for Blockoperation.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class BlockOperationCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockOperationDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Unlike the create command, redirection here is not tied to an entity kind, only to
            // DevianceContextEntityId and the modifier keys.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockOperationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, BlockOperationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // IsReadOnly is only ever set to true here and never cleared, so a dialog that is
            // already read-only stays that way.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
