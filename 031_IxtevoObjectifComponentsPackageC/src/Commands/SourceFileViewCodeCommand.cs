/*
 * Shows the code of a source file through the generic update-with-dialog command. After the base
 * sets up the dialog, it switches the dialog to read-only whenever the dialog model reports no
 * write access kind.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1500)]
    public class SourceFileViewCodeCommand : UpdateViewWithDialogCmd<SourceFileViewModel, SourceFileCodeDialogModel>
    {
        /// <summary>
        /// The async choice defers entirely to the base command.
        /// </summary>
        protected override bool GetExecuteAsync(SourceFileViewModel contextViewModel, SourceFileCodeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(SourceFileViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(SourceFileViewModel contextViewModel, SourceFileCodeDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after base setup, so its value is the one the dialog keeps. If
            // HasWriteAccessKind is false, IsReadOnly is true; if it is true, the dialog stays
            // editable.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
        }
    }

}
