/*
 * Opens an existing access token in the token dialog in read-only mode. Execute queries the dialog
 * model and shows it, with no update step of its own.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command for editing existing PAT
    /// </summary>
    [CommandPosition(500)]
    public class AccessTokenViewEditCommand : UpdateViewWithDialogCmd<AccessTokenViewModel, DatabaseUserAccessTokenDialogModel>
    {
        protected override bool GetExecuteAsync(AccessTokenViewModel contextViewModel, DatabaseUserAccessTokenDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(AccessTokenViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            // QueryDialog already sets this flag. Both places must change together before the
            // dialog can become editable.
            dialogModel.IsReadOnly = true;
            // No result callback is passed to ShowDialog, so this method takes no action on how
            // the dialog is closed.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        public override DatabaseUserAccessTokenDialogModel QueryDialog(AccessTokenViewModel contextViewModel)
        {
            // The override only forces the base-built model to read-only, so any caller of
            // QueryDialog gets a non-editable model.
            var dialogModel = base.QueryDialog(contextViewModel);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }
    }
}
