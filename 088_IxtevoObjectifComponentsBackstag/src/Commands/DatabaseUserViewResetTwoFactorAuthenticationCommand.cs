/*
 * Resets two-factor authentication for a database user through the two-factor authentication
 * service, once the user has accepted a localized confirmation prompt. Execute builds the title
 * and message and asks the view service to confirm against the calling view. Only after
 * confirmation does it hand over to the base execute, which lists the context view model for
 * refresh. CanExecute limits the command to database users lists in administrative mode and
 * refuses known non-administrators. IsVisible reuses CanExecute, so the command is hidden whenever
 * it cannot run.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    using System.Collections.Generic;
    using CoreComponent.CoreViewServices;
    using RiaFramework.RiaViewModel;

    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DatabaseUserViewResetTwoFactorAuthenticationCommand : ExecuteCmd<DatabaseUserViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.TwoFactorAuthenticationService"; }
        }

        protected override string OperationId
        {
            get { return "ResetUseTwoFactorAuthenticationForUser"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(DatabaseUserViewModel contextViewModel)
        {
            return new List<ViewModel> {contextViewModel};
        }

        protected override bool GetExecuteAsync(DatabaseUserViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(DatabaseUserViewModel contextViewModel, object contextView)
        {
            var confirmTitle = GetConfirmationTitle();
            var confirmMessage = GetConfirmationMessage(contextViewModel);

            var confirmed = ViewModelService.ViewService.Confirm(confirmMessage, confirmTitle, contextView);
            // If the prompt is declined, the command returns here and the service operation is
            // never called.
            if (!confirmed)
                return;

            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(DatabaseUserViewModel contextViewModel)
        {
            // When no active user is known, the administrator check is skipped and the decision
            // falls to the parent's administrative mode. A known non-administrator is always
            // refused.
            if (ApplicationService.ActiveDatabaseUser != null)
                if (!ApplicationService.ActiveDatabaseUser.IsAdministrator)
                    return false;

            // The null-conditional access makes the command unavailable for a null context, or for
            // a user view whose parent is not a database users list.
            var databaseUsersViewModel = contextViewModel?.ParentViewModel as DatabaseUsersViewModel;
            if (databaseUsersViewModel == null)
                return false;

            return databaseUsersViewModel.IsAdministrativeMode;
        }

        public override bool IsVisible(DatabaseUserViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public string GetConfirmationTitle()
        {
            return GetLocalizedText("DatabaseUserViewResetTwoFactorAuthenticationCommand_Question_Title",
                "Reset two-factor authentication");
        }

        public string GetConfirmationMessage(DatabaseUserViewModel contextViewModel)
        {
            // The login fills the {0} placeholder. For example, the login "sample" in the fallback
            // text gives "...for the user 'sample'?".
            return string.Format(GetLocalizedText("DatabaseUserViewResetTwoFactorAuthenticationCommand_Question_Message",
                "Do you really want to reset the two-factor authentication for the user '{0}'?"), contextViewModel.Login);
        }

        private static string GetLocalizedText(string localizationKey, string fallbackText)
        {
            var text = LocalizationService.Localize(localizationKey);
            // Any localized text that starts with @ is replaced by the fallback. In that case the
            // title key yields "Reset two-factor authentication".
            if (text.StartsWith("@"))
                text = fallbackText;
            return text;
        }
    }
}
