/*
 * Offers a write-access command for ElementGroup entities. It passes the context view model and
 * the inherited DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail and does nothing
 * else.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands {
    using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// Create Link Mail For An ElementGroup command
    /// </summary>
    [CommandPosition(1600)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupCommandsCreateLinkMailCommand : GenericViewModelCommand {
        /// <inheritdoc cref="GenericViewModelCommand.Execute(RiaFramework.RiaViewModel.ViewModel,object)"/>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // The contextView argument is dropped, so the service gets only the view model and the
            // entity id.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
