/*
 * Opens the inline create-activity view on a project root view model and marks it for focus in the
 * project plan view. Execute honours CanExecute, so the view is not opened twice. It initializes
 * the available stereotypes lazily. If that initialization succeeds but no stereotype allows
 * creating activities, it stops with an error message.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    #region ProjectRootViewInitCreateActivityViewCommand

    /// <summary>
    /// Command to initialize CreateActivity view.
    /// </summary>
    [CommandPosition(1900)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectRootViewInitCreateActivityViewCommand : ViewModelCommand<ProjectRootViewModel>
    {
        #region Public methods

        public override void Execute(ProjectRootViewModel contextViewModel, object contextView)
        {
            // Repeats the CanExecute check so that a direct call does not reopen an existing view.
            if (!CanExecute(contextViewModel))
            {
                return;
            }

            if (!contextViewModel.AreAvailableStereoTypesInitialized)
            {
                // If initialization fails and the flag stays false, execution still continues to
                // InitCreateActivityViewModel. The error is reported only when initialization
                // succeeded and found no suitable stereotype.
                contextViewModel.TryInitAvailableStereoTypes();

                if (contextViewModel.AreAvailableStereoTypesInitialized && !contextViewModel.HasAvailableStereoTypesForCreationOfActivities())
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, "_MESSAGE_|InlineCreationOfActivities_CreateActivityView_NoNecessaryRightsToCreateActivity");
                    return;
                }
            }
            
            contextViewModel.InitCreateActivityViewModel();

            // InitCreateActivityViewModel may leave the view model null. The focus id is set only
            // when a view was actually created.
            if(contextViewModel.CreateActivityViewModel != null)
            {
                contextViewModel.ProjectPlanView.InstanceIdOfCreateActivityViewToFocus = contextViewModel.CreateActivityViewModel.InstanceId;
            }
        }

        public override bool CanExecute(ProjectRootViewModel contextViewModel)
        {
            // An already open create-activity view disables the command; otherwise the view
            // model's own CanInitCreateActivityViewModel flag decides.
            if(contextViewModel?.CreateActivityViewModel != null)
            {
                return false;
            }

            return contextViewModel.CanInitCreateActivityViewModel;
        }

        #endregion
    }

    #endregion
}
