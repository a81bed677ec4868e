/*
 * Starts creating a remote service endpoint authentication from the authentications pane.
 * QueryViewModelToProceed initialises a new dialog model under the pane and caches it. Execute
 * then shows that model as a dialog. When the dialog is saved without an entity id, its save
 * command inserts it into the pane's collection.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RemoteServiceAuthenticationsPaneCreateRemoteServiceEndpointCommand : ProceedToNextViewCmd<RemoteServiceAuthenticationsPaneModel, RemoteServiceEndpointAuthenticationDialogModel>
    {
        public override void Execute(RemoteServiceAuthenticationsPaneModel contextViewModel, object contextView)
        {
            RemoteServiceEndpointAuthenticationDialogModel viewModel = QueryViewModelToProceed(contextViewModel);
            // A null model leaves nothing to show, so the command ends without opening a dialog.
            if(viewModel == null) return;

            ViewModelService.ViewService.ShowDialog(viewModel, contextView);
        }

        public override RemoteServiceEndpointAuthenticationDialogModel QueryViewModelToProceed(
            RemoteServiceAuthenticationsPaneModel contextViewModel)
        {
            var newViewModel = ViewModelService.InitViewModel<RemoteServiceEndpointAuthenticationDialogModel>(contextViewModel);
            ViewModelCache.CacheViewModel(newViewModel);
            return newViewModel;
        }
    }
}
