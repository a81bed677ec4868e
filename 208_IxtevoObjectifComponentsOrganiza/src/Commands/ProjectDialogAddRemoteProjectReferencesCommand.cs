/*
 * Adds remote project references to the project dialog through a modal wizard.
 * QueryViewModelToProceed builds the dialog, hands it a copy of the existing remote references,
 * and opens it on the endpoint authentication page. SelectRemoteProjectsDialogContinueCommand
 * later uses that copy to hide projects that are already referenced. When the dialog is confirmed,
 * ProcessSelection creates one reference per selected remote project and copies in the chosen
 * endpoint authentication's data.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddRemoteProjectReferencesCommand : ProceedToNextViewCmd<ProjectDialogModel, SelectRemoteProjectsDialogModel>
    {
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            var viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
            // Selections are applied only when ShowDialog returns true; a cancelled dialog changes
            // nothing.
            if (ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView))
            {
                this.ProcessSelection(viewModelToShow, contextViewModel);
            }
        }

        public void ProcessSelection(SelectRemoteProjectsDialogModel viewModelToShow, ProjectDialogModel contextViewModel)
        {
            var selectedEndpointAuthentiaction = viewModelToShow.SelectRemoteServiceEndpointAuthenticationView.SelectedEndpointAuthentication;
            // With no endpoint authentication chosen, nothing is added, even if projects are
            // marked as selected.
            if (selectedEndpointAuthentiaction == null)
            {
                return;
            }

            // Only projects marked IsSelected on the remote projects page are used.
            var selectedRemoteProjects = viewModelToShow.SelectRemoteProjectsView.AvailableRemoteProjects.Where(cur => cur.IsSelected);
            foreach (var remoteProject in selectedRemoteProjects)
            {
                var newItem = contextViewModel.CreateItemInRemoteProjectReferences(true);
                // A failing assignment removes just this new item before rethrowing; items added
                // earlier remain.
                try
                {
                    newItem.Name = remoteProject.Name;
                    newItem.RemoteProjectUuid = remoteProject.RemoteProjectUuid;
                    // Location and ServiceAuthenticationName both take the authentication's Name.
                    newItem.Location = selectedEndpointAuthentiaction.Name;
                    newItem.ServiceAuthenticationId = selectedEndpointAuthentiaction.EntityId;
                    newItem.ServiceAuthenticationName = selectedEndpointAuthentiaction.Name;
                    newItem.ServiceAuthenticationServiceEndpointUrl = selectedEndpointAuthentiaction.ServiceEndpointUrl;
                    newItem.ServiceAuthenticationServiceUrl = selectedEndpointAuthentiaction.ServiceUrl;
                }
                catch (System.Exception)
                {
                    contextViewModel.RemoveItemFromRemoteProjectReferences(newItem);
                    throw;
                }
            }
        }

        public override SelectRemoteProjectsDialogModel QueryViewModelToProceed(ProjectDialogModel contextViewModel)
        {
            SelectRemoteProjectsDialogModel result = ViewModelService.QueryViewModel<SelectRemoteProjectsDialogModel>(contextViewModel, this.ViewModelQueryDepth);

            // This must run before the dialog is shown so the Continue step can filter out
            // existing references.
            this.CollectLocallyInitializedProjectReferences(contextViewModel, result);

            // The wizard starts on the endpoint authentication page.
            var remoteServiceEndpointAuthenticationViewModel = ViewModelService.InitViewModel<SelectRemoteServiceEndpointAuthenticationViewModel>(result);
            result.ShowSelectRemoteServiceEndpointAuthenticationView(remoteServiceEndpointAuthenticationViewModel);
            return result;
        }

        private void CollectLocallyInitializedProjectReferences(ProjectDialogModel contextViewModel, SelectRemoteProjectsDialogModel viewModelToAddReferences)
        {
            var contextViewModelRemoteProjectReferences = contextViewModel.RemoteProjectReferences;
            // Copying into a new list means later adds or removals in the dialog's collection do
            // not change the wizard's list.
            var projectReferences = new List<RemoteProjectViewModel>();
            foreach (var remoteProjectReference in contextViewModelRemoteProjectReferences)
            {
                projectReferences.Add(remoteProjectReference);
            }

            viewModelToAddReferences.AlreadyUsedRemoteProjectViewModels = projectReferences;
        }
    }
}
