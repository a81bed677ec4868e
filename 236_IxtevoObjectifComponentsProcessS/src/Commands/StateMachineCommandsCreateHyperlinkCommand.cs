/*
 * Offers a command on state machine entities, needing read access, that saves the artefact as a
 * hyperlink through the link creator service. It passes the context view model and the id of the
 * entity the command works on.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the StateMachineCommandsCreateHyperlinkCommand.</summary>
	[CommandPosition(800)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class StateMachineCommandsCreateHyperlinkCommand : GenericViewModelCommand
		{
		/// <see cref="GenericViewModelCommand"/>
		public override void Execute(ViewModel contextViewModel, object contextView)
			{
			// Any outcome is left to the service; this command adds no handling of its own.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
			}
		}
}
