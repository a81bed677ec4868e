/*
 * Offers a write-access command for ElementGroup entities. It forwards the context view model and
 * the inherited DevianceContextEntityId to LinkCreatorService.TrySaveArtefactAsLinkFile, with no
 * logic of its own.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands {

    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// Create Hyperlink file for an ElementGroup command
    /// </summary>
    [CommandPosition(1400)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupCommandsCreateLinkFileCommand : GenericViewModelCommand {
        /// <inheritdoc cref="GenericViewModelCommand.Execute(RiaFramework.RiaViewModel.ViewModel,object)"/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // The view object is ignored here, so only the view model and the entity id reach the
            // service.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
