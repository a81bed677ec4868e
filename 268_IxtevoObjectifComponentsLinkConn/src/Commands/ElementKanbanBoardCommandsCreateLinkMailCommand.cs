/*
 * Runs as a write-access command on ElementKanbanBoard entities, handing the current view model
 * and the board's entity id to LinkCreatorService's link-mail routine.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Services;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Commands
{
    /// <summary>
    /// Position 300 is the highest of the three board link commands, after link file at 100 and
    /// hyperlink at 200.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ElementKanbanBoardCommandsCreateLinkMailCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        /// <summary>
        /// Executes ElementKanbanBoardCommandsCreateLinkMailCommand
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // As in the other two commands, the third argument is null.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
