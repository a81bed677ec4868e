/*
 * Opens the Specification edit dialog through the generic update command, and makes the dialog
 * read-only when the dialog model lacks write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    public class SpecificationCommandsEditCommand : GenericUpdateViewWithDialogCmd<SpecificationDialogModel>
    {
        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel, SpecificationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The read-only flag is applied after the base setup, so it is based on the
        /// HasWriteAccessKind value that the base setup leaves.
        /// </summary>
        protected override void SetupDialog(RiaFramework.RiaViewModel.ViewModel contextViewModel, SpecificationDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            if (!(dialogModel.HasWriteAccessKind))
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
