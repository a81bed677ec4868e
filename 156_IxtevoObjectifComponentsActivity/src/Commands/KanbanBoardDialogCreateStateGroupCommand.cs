/*
 * Inserts a new state group into the Kanban board dialog. It goes directly after the selected
 * group, or at the end when none is selected. Groups behind the insertion point move up one
 * position to make room.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Linq;

    [CommandPositionAttribute(CommandPosition.X700_2ndCommandGroup_Create)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class KanbanBoardDialogCreateStateGroupCommand : ViewModelCommand<KanbanBoardDialogModel> {
        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView) {
            var selectedStateGroup = contextViewModel.StateGroups.FirstOrDefault(s => s.IsSelected);
            long position;
            if (selectedStateGroup == null) {
                // With no selection and, e.g., 3 groups, the new group gets position 4.
                position = contextViewModel.StateGroups.Count + 1;
            }
            else {
                // Update position of later state groups
                foreach (KanbanBoardDialogStateGroupViewModel stateGroup in 
                    contextViewModel.StateGroups.Where(s => s.Position > selectedStateGroup.Position)) {
                        // E.g. if the selected group is at 2, groups at 3 and 4 move to 4 and 5,
                        // and the new group takes 3.
                        stateGroup.Position += 1;
                }
                position = selectedStateGroup.Position + 1;
            }

            contextViewModel.CreateItemInStateGroups(true).Position = position;
        }
    }
}
