using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Create a new link file (*.objl) for the selected block diagram.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the model. It appears in the context menus of this entity type and its diagrams.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(800)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class BlockDiagramCommandsCreateLinkFileCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        /// <summary>
        /// Saving is attempted via TrySave, so the outcome is left to LinkCreatorService; the
        /// entity id identifies the block diagram rather than the context view model.
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
