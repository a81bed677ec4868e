/*
 * Continue step of the remote project wizard. It loads the remote projects for the chosen endpoint
 * authentication, drops any whose uuid is already referenced, and switches the dialog to that
 * page. When the query finds nothing, a new page is created from the endpoint page's owner id.
 * CanExecute requires at least one endpoint authentication. BeginExecute runs Execute on a
 * background task, keeps IsWorking true while it runs, and reports failures to ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SelectRemoteProjectsDialogContinueCommand : ProceedToNextViewCmd<SelectRemoteProjectsDialogModel, SelectRemoteProjectsViewModel>, IAsyncViewModelCommand
    {
        public override SelectRemoteProjectsViewModel QueryViewModelToProceed(SelectRemoteProjectsDialogModel selectRemoteProjectsDialogModel)
        {
            var dialogModel = selectRemoteProjectsDialogModel;

            var selectRemoteServiceEndpointAuthenticationView = dialogModel.SelectRemoteServiceEndpointAuthenticationView;
            // The query is made with the selected endpoint authentication as its context.
            var toShow = ViewModelService.QueryViewModel<SelectRemoteProjectsViewModel>(selectRemoteServiceEndpointAuthenticationView.SelectedEndpointAuthentication);

            if (toShow == null)
            {
                toShow = new SelectRemoteProjectsViewModel();
                toShow.InitNew(selectRemoteServiceEndpointAuthenticationView.OwnerEntityId, dialogModel);
            }

            // ToList takes a snapshot, so removing items does not alter the sequence being
            // enumerated.
            foreach (var remoteProject in toShow.AvailableRemoteProjects.ToList())
            {
                // AlreadyUsedRemoteProjectViewModels is the list set by
                // ProjectDialogAddRemoteProjectReferencesCommand; matches are made by
                // RemoteProjectUuid.
                if (dialogModel.AlreadyUsedRemoteProjectViewModels.Any(cur => cur.RemoteProjectUuid == remoteProject.RemoteProjectUuid))
                {
                    toShow.RemoveItemFromAvailableRemoteProjects(remoteProject);
                }
            }

            dialogModel.ShowSelectRemoteProjectsView(toShow);
            return toShow;
        }

        /// <summary>
        /// Left empty because QueryViewModelToProceed already places the page into the dialog.
        /// </summary>
        protected override void ShowView(SelectRemoteProjectsViewModel viewModelToShow)
        {
        }

        public override bool CanExecute(SelectRemoteProjectsDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Without an endpoint page there is nothing to continue from.
            if (contextViewModel.SelectRemoteServiceEndpointAuthenticationView == null)
            {
                return false;
            }

            return (contextViewModel != null && contextViewModel.SelectRemoteServiceEndpointAuthenticationView.RemoteServiceEndpointAuthentications.Any());
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // Execute runs off the calling thread; its cast requires the context to be a
            // SelectRemoteProjectsDialogModel.
            var task = Task.Factory.StartNew(() =>
            {
                this.Execute((SelectRemoteProjectsDialogModel)contextViewModel, contextView);
            });

            // The continuation runs whether the task succeeds or fails, so IsWorking is always
            // reset.
            task.ContinueWith(task1 =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    // Each inner exception of the AggregateException is reported on its own.
                    foreach (Exception exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                this.IsWorking = false;
            });
        }
    }
}
