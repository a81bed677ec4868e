/*
 * Saves a query instance shown in the context view model as a link file through the link creator
 * service.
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
    /// Position 600 puts it before the hyperlink (700) and link mail (800) commands for query
    /// instances. It needs Write rights.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryInstanceCommandsCreateLinkFileCommand : GenericViewModelCommand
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
