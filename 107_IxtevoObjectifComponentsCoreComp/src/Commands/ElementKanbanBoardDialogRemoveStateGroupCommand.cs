/*
 * Removes the selected state group from the kanban board dialog and marks the dialog dirty; the
 * command is enabled only while a group is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPositionAttribute(1300)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class ElementKanbanBoardDialogRemoveStateGroupCommand : ViewModelCommand<ElementKanbanBoardDialogModel>
    {
        public override void Execute(ElementKanbanBoardDialogModel contextViewModel, object contextView)
        {
            // With no selected group nothing is removed and IsDirty keeps its value.
            if (contextViewModel.SelectedStateGroup != null)
            {
                contextViewModel.RemoveItemFromStateGroups(contextViewModel.SelectedStateGroup);
                contextViewModel.IsDirty = true;
            }
        }

        public override bool CanExecute(ElementKanbanBoardDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedStateGroup != null;
        }
    }
}
