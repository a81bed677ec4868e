/*
 * Removes one profile relationship row from its owning project group dialog when the command is
 * run on that row.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogProfileViewRemoveCommand : ViewModelCommand<ProjectGroupDialogProfileViewModel>
    {
        #region Overrides of ViewCommandBase

        public override void Execute(ProjectGroupDialogProfileViewModel contextViewModel, object contextView)
        {
            // The row is acted on only when its parent is a ProjectGroupDialogModel; with any
            // other parent, or none, nothing happens.
            var dialog = contextViewModel.ParentViewModel as ProjectGroupDialogModel;
            if (dialog == null)
                return;

            dialog.RemoveItemFromProfileRshps(contextViewModel);
        }

        #endregion
    }
}
