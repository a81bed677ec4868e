/*
 * Saves the endpoint authentication dialog. A model with no entity id is inserted under its parent
 * into "RemoteServiceAuthentications", and the result is queried back as a
 * RemoteServiceAuthenticationViewModel. A model with an id updates the existing entity. The model
 * is then marked clean and the dialog closed. This save runs only synchronously, since the class
 * has no BeginExecute.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RemoteServiceEndpointAuthenticationDialogSaveCommand : ViewModelCommand<RemoteServiceEndpointAuthenticationDialogModel>
    {
        public override void Execute(RemoteServiceEndpointAuthenticationDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<RemoteServiceAuthenticationViewModel>(
                    contextViewModel.ParentViewModel,
                    contextViewModel,
                    "RemoteServiceAuthentications");
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }
    }
}
