/*
 * Moves the remote-activity dialog from its project-selection step to its activity-selection step.
 * QueryViewModelToProceed takes the activity-selection view model found for the selected remote
 * project, or creates one bound to the dialog, and tells the dialog to show it. ShowView is empty
 * because the dialog itself displays the step. BeginExecute runs Execute on a background task,
 * marks IsWorking meanwhile and reports failures to ErrorProvider.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using ActivityVM = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command SelectRemoteProjectViewContinueCommand.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SelectRemoteProjectViewContinueCommand : ProceedToNextViewCmd<SelectRemoteProjectViewModel, SelectRemoteActivityViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Queries the view model to proceed.
        /// </summary> 
        /// <param name="contextViewModel">context view model of command</param>
        /// <returns></returns>
        public override SelectRemoteActivityViewModel QueryViewModelToProceed(SelectRemoteProjectViewModel contextViewModel)
        {
            // The project step's parent must be the SelectRemoteActivityDialogModel, or the cast
            // throws.
            SelectRemoteActivityDialogModel parentViewModel = (SelectRemoteActivityDialogModel)contextViewModel.ParentViewModel;

            // The lookup is keyed by SelectedRemoteProject. When it finds nothing, a new view
            // model is created with the project step's owner entity id and the dialog as its
            // parent.
            var selectRemoteActivityViewModel = ViewModelService.QueryViewModel<SelectRemoteActivityViewModel>(contextViewModel.SelectedRemoteProject);
            if (selectRemoteActivityViewModel == null)
            {
                selectRemoteActivityViewModel = new SelectRemoteActivityViewModel();
                selectRemoteActivityViewModel.InitNew(contextViewModel.OwnerEntityId, parentViewModel);
            }

            // The dialog is told which step to show before the view model is returned, which is
            // why ShowView below does nothing.
            parentViewModel.ShowSelectRemoteActivityView(selectRemoteActivityViewModel);
            return selectRemoteActivityViewModel;
        }

        protected override void ShowView(SelectRemoteActivityViewModel viewModelToShow)
        {
            // do nothing here, since the SelectRemoteProjectView is part of a tab control instead of being a separate view.
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs off the calling thread, so BeginExecute returns immediately with
            // IsWorking already set.
            var beginExecute = Task.Factory.StartNew(() => Execute((SelectRemoteProjectViewModel)contextViewModel, contextView));
            beginExecute.ContinueWith(a =>
            {
                // Exceptions from Execute are not rethrown. Each inner exception is added to
                // ErrorProvider, and IsWorking is reset in every outcome.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(ex);
                IsWorking = false;
            });
        }
    }
}
