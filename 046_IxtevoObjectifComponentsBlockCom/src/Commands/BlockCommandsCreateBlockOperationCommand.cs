/*
 * Opens a dialog for creating a BlockOperation from a Block context and leaves the work to the
 * generic create-with-dialog base command, to which the async flag and execution overrides hand
 * their arguments unchanged.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Opens detail window for Block
    /// </summary>
    [CommandPosition(2400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    public class BlockCommandsCreateBlockOperationCommand : GenericCreateViewWithDialogCmd<BlockOperationDialogModel>
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The result and the out redirectionCommand come unchanged from the context view
            // model's IsCreateViewModelCommandRedirected extension, asked about the
            // "BlockOperation" entity kind with DevianceContextEntityId and the modifier-key
            // state.
            return contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "BlockOperation", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockOperationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
