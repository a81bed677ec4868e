/*
 * Kanban board command that passes the context view model and the board's DevianceContextEntityId
 * to LinkCreatorService, which tries to save the board as a hyperlink. It needs only Read access,
 * and its position is 400 among the board commands.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class KanbanBoardCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }

    }
}
