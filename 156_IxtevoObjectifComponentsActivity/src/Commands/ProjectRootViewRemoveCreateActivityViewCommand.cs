/*
 * Closes the inline create-activity view by clearing the CreateActivityViewModel of the project
 * root view model. Once it is cleared, the init command's CanExecute can allow opening the view
 * again.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    #region ProjectRootViewRemoveCreateActivityViewCommand

    /// <summary>
    /// Command to remove CreateActivity view.
    /// </summary>
    [CommandPosition(2000)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectRootViewRemoveCreateActivityViewCommand : ViewModelCommand<ProjectRootViewModel>
    {
        #region Public methods

        public override void Execute(ProjectRootViewModel contextViewModel, object contextView)
        {
            if (!CanExecute(contextViewModel))
            {
                return;
            }

            // Clearing the reference is the only action; no other state is reset here.
            contextViewModel.CreateActivityViewModel = null;
        }

        public override bool CanExecute(ProjectRootViewModel contextViewModel)
        {
            // A null context or an absent create-activity view both give false, through the
            // null-conditional access.
            return contextViewModel?.CreateActivityViewModel != null;
        }

        #endregion
    }

    #endregion
}
