/*
 * Has the link creator service create a link mail for the query type shown in the context view
 * model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
	/// <summary>
	/// Position 600 is the highest of the three link commands for query types. It needs Write
	/// rights.
	/// </summary>
	[CommandPosition(600)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class QueryTypeCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Takes the same arguments as the other two link commands: the view model,
			// DevianceContextEntityId and a null region.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,
								  geographicalRegion: null);
		}
	}
}
