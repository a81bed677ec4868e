/*
 * Edits an uninterpreted text field through UpdateViewWithDialogCmd, changing only how the dialog
 * is set up.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to modify a uninterpreted text field.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_00400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UninterpretedTextFieldViewEditCommand : UpdateViewWithDialogCmd<UninterpretedTextFieldViewModel, UninterpretedTextFieldDialogModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(UninterpretedTextFieldViewModel contextViewModel, UninterpretedTextFieldDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(UninterpretedTextFieldViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        protected override void SetupDialog(UninterpretedTextFieldViewModel contextViewModel, UninterpretedTextFieldDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This runs after the base setup, so it decides IsReadOnly last. A user without write
            // access still gets the dialog, but it opens read-only.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
        }
    }
}
