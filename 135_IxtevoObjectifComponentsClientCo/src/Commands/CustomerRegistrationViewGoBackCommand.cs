/*
 * Returns the backstage from the customer registration form to the registration choice. It builds
 * a new RegistrationSelectionViewModel, initializes it with InitNew(null) and makes it the
 * backstage content; nothing entered in the form is passed on.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
	[CommandPositionAttribute(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class CustomerRegistrationViewGoBackCommand : ProceedToNextViewCmd<CustomerRegistrationViewModel, RegistrationSelectionViewModel>
	{
		public override void Execute(CustomerRegistrationViewModel contextViewModel, object contextView)
		{
			var customerRegistrationViewModel = new RegistrationSelectionViewModel();
			customerRegistrationViewModel.InitNew(null);
			ApplicationService.Backstage.BackstageContent = customerRegistrationViewModel;
		}
	}
}
