/*
 * Has the link creator service create a link mail for the query instance shown in the context view
 * model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
	/// <summary>
	/// At 800, this has the highest position of the three link commands for query instances. Write
	/// rights are required.
	/// </summary>
	[CommandPosition(800)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class QueryInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Takes the same arguments as the hyperlink and link file commands: the view model,
			// DevianceContextEntityId and a null region.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId,
								  geographicalRegion: null);
		}
	}
}
