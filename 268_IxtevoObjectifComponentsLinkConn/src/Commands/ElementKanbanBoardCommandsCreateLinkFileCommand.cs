/*
 * Runs as a write-access command on ElementKanbanBoard entities, handing the current view model
 * and the board's entity id to LinkCreatorService's link-file routine.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Services;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Commands
{
    /// <summary>
    /// Position 100 is the lowest of the three board link commands, ahead of hyperlink at 200 and
    /// mail at 300.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ElementKanbanBoardCommandsCreateLinkFileCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        /// <summary>
        /// Executes ElementKanbanBoardCommandsCreateLinkFileCommand
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // Passes the same arguments as the hyperlink command, including null as the third
            // argument.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
