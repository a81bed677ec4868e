/*
 * Removes the selected state group from the Kanban board dialog and marks the dialog dirty. The
 * command is enabled only while a state group is selected and the base check passes.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPositionAttribute(CommandPosition.X800_2ndCommandGroup_DeleteComponent)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class KanbanBoardDialogRemoveStateGroupCommand : ViewModelCommand<KanbanBoardDialogModel> {
        public override void Execute(KanbanBoardDialogModel contextViewModel, object contextView) {
            // Execute checks the selection again, so a call without a selected group changes
            // nothing and leaves IsDirty untouched.
            if (contextViewModel.SelectedStateGroup != null) {
                contextViewModel.RemoveItemFromStateGroups(contextViewModel.SelectedStateGroup);
                contextViewModel.IsDirty = true;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Generated code.")]
        public override bool CanExecute(KanbanBoardDialogModel contextViewModel) {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedStateGroup != null;
        }
    }
}
