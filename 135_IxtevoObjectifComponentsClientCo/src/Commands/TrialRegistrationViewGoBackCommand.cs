/*
 * Leaves the trial registration form for the registration choice by setting a new
 * RegistrationSelectionViewModel, initialized with InitNew(null), as the backstage content. Values
 * typed into the trial form are not passed on, and the pending-registration flag is left as it is.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
    [CommandPositionAttribute(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TrialRegistrationViewGoBackCommand : ProceedToNextViewCmd<TrialRegistrationViewModel, RegistrationSelectionViewModel>
    {
        public override void Execute(TrialRegistrationViewModel contextViewModel, object contextView)
        {
            var registrationSelectionViewModel = new RegistrationSelectionViewModel();
            registrationSelectionViewModel.InitNew(null);
            ApplicationService.Backstage.BackstageContent = registrationSelectionViewModel;
        }
    }
}
