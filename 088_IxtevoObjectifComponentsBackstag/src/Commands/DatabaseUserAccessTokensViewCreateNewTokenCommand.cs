/*
 * Opens the dialog for a new personal access token under a DatabaseUserAccessTokensViewModel. The
 * base create command receives "PersonalAccessTokens", and the async choice is left to the base
 * class.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Opens the dialog for creating a new access token.
    /// </summary>
    [CommandPosition(200)]
    public class DatabaseUserAccessTokensViewCreateNewTokenCommand : CreateViewWithDialogCmd<DatabaseUserAccessTokensViewModel, DatabaseUserAccessTokenDialogModel, AccessTokenViewModel>
    {
        public DatabaseUserAccessTokensViewCreateNewTokenCommand()
            : base("PersonalAccessTokens")
        { }

        protected override bool GetExecuteAsync(DatabaseUserAccessTokensViewModel contextViewModel, DatabaseUserAccessTokenDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(DatabaseUserAccessTokensViewModel contextViewModel, object contextView)
        {
            // The dialog model is initialized from the tokens view at DialogModelQueryDepth. No
            // result callback is passed, so saving is left to the dialog's own commands, such as
            // DatabaseUserAccessTokenDialogSaveCommand.
            var dialogModel = ViewModelService.InitViewModel<DatabaseUserAccessTokenDialogModel>(contextViewModel, DialogModelQueryDepth);

            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
