/*
 * Saves a query type shown in the context view model as a link file through the link creator
 * service.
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
    /// Position 500 places it between the hyperlink (400) and link mail (600) commands for query
    /// types. Write rights are required.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryTypeCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Forwards the view model and the inherited DevianceContextEntityId, with a null
            // geographical region.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId,
                                                              geographicalRegion: null);
        }
    }
}
