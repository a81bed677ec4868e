/*
 * Opens the two-factor authentication configuration as a modal dialog from the personal menu, for
 * the currently active database user.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewConfigureTwoFactorAuthenticationCommand : ProceedToNextViewCmd<PersonalMenuViewModel, TwoFactorAuthenticationConfigurationViewModel>
    {
        public override void Execute(PersonalMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override TwoFactorAuthenticationConfigurationViewModel QueryViewModelToProceed(PersonalMenuViewModel contextViewModel)
        {
            // The configuration view model is queried for the active user, converted to a view
            // model; the menu view model passed in is not used.
            var dbUser = ApplicationService.ActiveDatabaseUser.ToViewModel();
            return ViewModelService.QueryViewModel<TwoFactorAuthenticationConfigurationViewModel>(dbUser);
        }

        protected override void ShowView(TwoFactorAuthenticationConfigurationViewModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result: result =>
            {
                // This callback runs with the dialog result, whatever it is, and removes the
                // configuration view model from the factory.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
