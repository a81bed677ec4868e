/*
 * Moves from the registration choice to the trial registration form. A new
 * TrialRegistrationViewModel is created, initialized with InitNew(null) and set as backstage
 * content, replacing the selection view; a fresh instance is made on each run.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
	[CommandPositionAttribute(100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RegistrationSelectionViewRegisterForTrialCommand : ProceedToNextViewCmd<RegistrationSelectionViewModel, TrialRegistrationViewModel>
	{
		public override void Execute(RegistrationSelectionViewModel contextViewModel, object contextView)
		{ 
			var registrationSelectionViewModel = new TrialRegistrationViewModel();
			registrationSelectionViewModel.InitNew(null);
			ApplicationService.Backstage.BackstageContent = registrationSelectionViewModel;
		}
	}
}
