/*
 * Kanban board command that passes the context view model and the board's DevianceContextEntityId
 * to LinkCreatorService, which tries to create a link mail. It needs only Read access, and its
 * position is 500 among the board commands.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class KanbanBoardCommandsCreateLinkMailCommand : GenericViewModelCommand
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
