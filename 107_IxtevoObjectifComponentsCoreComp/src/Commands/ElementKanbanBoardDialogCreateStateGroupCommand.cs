/*
 * Inserts a new state group into the kanban board dialog, either at the end or directly after the
 * selected group, moving every later group up one position to make room for it.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(1200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ElementKanbanBoardDialogCreateStateGroupCommand : ViewModelCommand<ElementKanbanBoardDialogModel>
    {
        public override void Execute(ElementKanbanBoardDialogModel contextViewModel, object contextView)
        {
            var selectedItem = contextViewModel.StateGroups.FirstOrDefault(s => s.IsSelected);
            long newPosition;
            if (selectedItem == null)
            {
                // With no selection the group is appended, so with 3 groups the new one gets
                // position 4, because the count is read before the item is created.
                newPosition = contextViewModel.StateGroups.Count + 1;
            }
            else
            {
                // With groups at 1, 2 and 3 and group 2 selected, group 3 moves to 4 and the new
                // group takes position 3.
                foreach (var stateGroup in contextViewModel.StateGroups.Where(s => s.Position > selectedItem.Position))
                {
                    stateGroup.Position++;   
                    
                }
                newPosition = selectedItem.Position + 1;
            }
            contextViewModel.CreateItemInStateGroups().Position = newPosition;
        }

        public override bool CanExecute(ElementKanbanBoardDialogModel contextViewModel)
        {
            // Groups can only be added once an element stereotype has been chosen.
            return base.CanExecute(contextViewModel) && !string.IsNullOrEmpty(contextViewModel.ElementStereoTypeId); 
        }
    }
}
