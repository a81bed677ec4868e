/*
 * Command on Requirement entities, needing Create access, that hands the context view model and
 * DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail and does nothing else. Unlike
 * the derive command it has no try/catch, so any exception from the service propagates to whatever
 * called Execute.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2600)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class RequirementCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		/// <summary>Executes the command</summary>
		/// <param name="contextViewModel">The view model of the context</param>
		/// <param name="contextView">The view of the context</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			LinkCreatorService.TryCreateLinkMail(contextViewModel,DevianceContextEntityId);
		}
	}
}
