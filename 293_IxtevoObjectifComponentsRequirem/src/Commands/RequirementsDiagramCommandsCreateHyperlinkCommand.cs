/*
 * Command on RequirementsDiagram entities, needing Create access, that passes the context view
 * model and DevianceContextEntityId to LinkCreatorService.TrySaveArtefactAsHyperlink. Its position
 * value of 900 is lower than the 1000 of the diagram link-mail command. No exception handling or
 * cursor change happens here; any failure comes from the service call.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(900)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class RequirementsDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
	{
		/// <summary>Executes the command</summary>
		/// <param name="contextViewModel">The view model of the context</param>
		/// <param name="contextView">The view of the context</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
		}
	}
}
