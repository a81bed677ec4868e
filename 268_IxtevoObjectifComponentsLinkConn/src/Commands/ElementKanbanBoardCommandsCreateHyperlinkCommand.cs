/*
 * Runs as a write-access command on ElementKanbanBoard entities, handing the current view model
 * and the board's entity id to LinkCreatorService's hyperlink routine.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Services;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels.Commands
{
    /// <summary>
    /// Position 200 lists it between the link-file command at 100 and the link-mail command at 300.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ElementKanbanBoardCommandsCreateHyperlinkCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        /// <summary>
        /// Executes ElementKanbanBoardCommandsCreateHyperlinkCommand
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is inherited from the base command, and the third argument
            // is passed as null.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
