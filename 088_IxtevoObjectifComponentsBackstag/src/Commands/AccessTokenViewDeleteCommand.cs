/*
 * Deletes an access token through the base delete command and supplies only the localized
 * confirmation texts. The async choice, the execute check and the execution itself are passed
 * straight to DeleteViewCmd, so the delete behaviour comes entirely from the base class.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command for Deleting AccessTokenViewModeL
    /// </summary>
    [CommandPosition(600)]
    public class AccessTokenViewDeleteCommand : DeleteViewCmd<AccessTokenViewModel>
    {
        protected override bool GetExecuteAsync(AccessTokenViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(AccessTokenViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(AccessTokenViewModel contextViewModel, object contextView)
        {
            // The caption is the same for every token. Only the question below includes the
            // token's name.
            return LocalizationManager.Instance.LocalizeString("AccessTokenViewDeleteCommand_ConfirmCaption");
        }

        protected override string GetConfirmQuestion(AccessTokenViewModel contextViewModel, object contextView)
        {
            // The localized question is a format string whose {0} placeholder receives the token's
            // Name. For a token named "build", that name is inserted into the question.
            return string.Format(LocalizationManager.Instance.LocalizeString("AccessTokenViewDeleteCommand_ConfirmQuestion"), contextViewModel.Name);
        }

        public override void Execute(AccessTokenViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
