/*
 * Command on RequirementsDiagram entities, needing Create access, that passes the context view
 * model and DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail. It mirrors the
 * requirement link-mail command, differing only in the entity type it is registered for.
 * Exceptions from the service are not caught here.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(1000)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class RequirementsDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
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
