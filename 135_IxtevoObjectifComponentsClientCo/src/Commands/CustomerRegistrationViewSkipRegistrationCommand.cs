/*
 * Lets the user skip customer registration. It clears the pending-registration flag in the roaming
 * user configuration and opens endpoint selection, the same end state as
 * CustomerRegistrationViewRegisterCommand but without contacting the registration service.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Configuration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.Commands
{
	[CommandPositionAttribute(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class CustomerRegistrationViewSkipRegistrationCommand : ViewModelCommand<CustomerRegistrationViewModel>
	{
		public override void Execute(CustomerRegistrationViewModel contextViewModel, object contextView)
		{
			// The flag is saved before the view changes, so it is stored even if building the next
			// view fails.
			StartupConfigurationWriter.SetIsRegistrationPending(false);
			var endpointSelectionViewModel = new EndpointSelectionViewModel();
			endpointSelectionViewModel.InitNew(null);
			ApplicationService.Backstage.BackstageContent = endpointSelectionViewModel;
		}
	}
}
