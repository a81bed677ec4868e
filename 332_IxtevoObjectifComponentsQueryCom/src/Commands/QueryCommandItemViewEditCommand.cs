/*
 * Edits a query command item through a modal dialog view model built from the item. The dialog's
 * values are written back to the item only when the user confirms. The command needs write rights.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryCommandItemViewEditCommand : ViewModelCommand<QueryCommandItemViewModel>
    {
        public override void Execute(QueryCommandItemViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
                return;

            QueryCommandItemViewModel dialog;
            dialog = QueryCommandItemViewModel.InitDialogFromQueryCommandItem(contextViewModel);
            // If no dialog view model can be built from the item, nothing opens and the item is
            // left as it is.
            if (dialog == null)
                return;
            // Without write access the dialog still opens, but read-only, so the values can be
            // viewed but not changed.
            if (!dialog.HasWriteAccessKind)
                dialog.IsReadOnly = true;
            var dialogResult = ViewModelService.ViewService.ShowDialog(dialog, contextView);
            // A false result means the dialog was cancelled, and the original item stays
            // untouched.
            if (!dialogResult)
                return;

            contextViewModel.UpdateFromDialog(dialog);
        }
    }
}
