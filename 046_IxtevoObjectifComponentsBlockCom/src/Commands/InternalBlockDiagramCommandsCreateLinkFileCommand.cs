using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Create a new link file (*.objl) for the selected internal block diagram.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the model. It appears in the context menus of this entity type and its diagrams.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(800)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class InternalBlockDiagramCommandsCreateLinkFileCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        /// <summary>
        /// Uses the same link service as for block diagrams; only the registered entity type,
        /// InternalBlockDiagram, differs, and the entity id rather than the context view model
        /// chooses what gets saved.
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
