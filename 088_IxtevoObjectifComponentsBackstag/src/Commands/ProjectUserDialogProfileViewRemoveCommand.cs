/*
 * Removes one profile relationship row from its owning project user dialog when the command is
 * invoked on that row.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUserDialogProfileViewRemoveCommand : ViewModelCommand<ProjectUserDialogProfileViewModel>
    {
        #region Overrides of ViewCommandBase

        public override void Execute(ProjectUserDialogProfileViewModel contextViewModel, object contextView)
        {
            // Nothing is removed unless the row's parent is a ProjectUserDialogModel; any other
            // parent, or none, makes the command a no-op.
            var dialog = contextViewModel.ParentViewModel as ProjectUserDialogModel;
            if (dialog == null)
                return;

            dialog.RemoveItemFromProfileRshps(contextViewModel);
        }

        #endregion
    }
}
