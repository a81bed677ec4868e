/*
 * Edits the initial values of a part node by replacing the inherited execution rather than calling
 * it. It queries the part-property dialog by the node's semantic element id, shows the dialog, and
 * writes the result back only when the user accepts. QueryDialog and UpdateDialogModel are
 * overridden, so Execute runs through these versions for both the query step and the write-back
 * step.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [CommandPosition(1400)]
    public class PartNodeViewEditInitialValuesCommand
        : UpdateViewWithDialogCmd<PartNodeViewModel, PartPropertyInitialValuesDialogModel>
    {
        public override void Execute(PartNodeViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            // Only an accepted dialog is written back; cancelling leaves the node unchanged.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            }
        }

        public override PartPropertyInitialValuesDialogModel QueryDialog(PartNodeViewModel contextViewModel)
        {
            var blockPort = ViewModelService.QueryViewModel<PartPropertyInitialValuesDialogModel>(
                contextViewModel.SemanticElementId);
            // The dialog is read-only exactly when it lacks write access. Unlike the initial value
            // property command, revision state is not checked here.
            blockPort.IsReadOnly = !blockPort.HasWriteAccessKind;
            return blockPort;
        }

        public override void UpdateDialogModel(
            PartNodeViewModel contextViewModel,
            PartPropertyInitialValuesDialogModel dialogModel,
            bool executeAsync)
        {
            // The update goes through the same service call the initial value property command
            // uses, passing the node and the edited dialog.
            ViewModelService.UpdateViewModelAndQueryResult(
                contextViewModel,
                dialogModel);
        }
        protected override bool GetExecuteAsync(
            PartNodeViewModel contextViewModel,
            PartPropertyInitialValuesDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
