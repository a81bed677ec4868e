/*
 * Moves from the registration choice to the customer registration form. It creates a new
 * CustomerRegistrationViewModel, initializes it with InitNew(null) and places it in the backstage;
 * a new instance is built on every run, so earlier input is not reused.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
	[CommandPositionAttribute(0)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RegistrationSelectionViewRegisterAsCustomerCommand : ProceedToNextViewCmd<RegistrationSelectionViewModel, CustomerRegistrationViewModel>
	{
		public override void Execute(RegistrationSelectionViewModel contextViewModel, object contextView)
		{
            var registrationSelectionViewModel = new CustomerRegistrationViewModel();
            registrationSelectionViewModel.InitNew(null);
			ApplicationService.Backstage.BackstageContent = registrationSelectionViewModel;
        }
	}
}
