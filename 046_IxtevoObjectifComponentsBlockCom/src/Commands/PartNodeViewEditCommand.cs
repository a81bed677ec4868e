/*
 * Edits a part node through a PartPropertyDialogModel. The dialog is queried by the node's
 * SemanticElementId, shown, and written back with UpdateViewModelAndQueryResult only when
 * ShowDialog returns true.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [DefaultCommand]
    [CommandPosition(1200), CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class PartNodeViewEditCommand : UpdateViewWithDialogCmd<PartNodeViewModel, PartPropertyDialogModel>
    {
        public override void Execute(PartNodeViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                UpdateDialogModel(contextViewModel, dialogModel, GetExecuteAsync(contextViewModel, dialogModel));
            }
        }

        public override PartPropertyDialogModel QueryDialog(PartNodeViewModel contextViewModel)
        {
            var dialogModel = ViewModelService.QueryViewModel<PartPropertyDialogModel>(contextViewModel.SemanticElementId);
            // Unlike the block node aggregation edit command, this assignment also clears
            // IsReadOnly when write access exists.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            return dialogModel;
        }

        /// <summary>
        /// The executeAsync flag computed in Execute is not used; the update always goes through
        /// UpdateViewModelAndQueryResult with the node and the dialog.
        /// </summary>
        public override void UpdateDialogModel(PartNodeViewModel contextViewModel, PartPropertyDialogModel dialogModel, bool executeAsync)
        {
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel);
        }
    }
}
