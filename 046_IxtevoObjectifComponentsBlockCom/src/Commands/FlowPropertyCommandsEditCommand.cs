/*
 * Opens the flow property dialog for editing. After the base setup, the dialog is switched to
 * read-only when its model reports no write access.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Marked as the default FlowProperty command at position 100, and requires write access.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    [CommandPosition(100)]
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [DefaultCommandAttribute]
    public class FlowPropertyCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockViewModels.FlowPropertyDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.FlowPropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, FlowPropertyDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This check follows base.SetupDialog, so it sees the dialog model after the base
            // setup has run.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
