/*
 * Kanban board command that passes the context view model and the board's DevianceContextEntityId
 * to LinkCreatorService, which tries to save the board as a link file. It needs only Read access,
 * and its position is 300 among the board commands.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class KanbanBoardCommandsCreateLinkFileCommand : GenericViewModelCommand
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }

    }
}
