/*
 * Lets a resource request view model replace the request, using a dialog model queried for the
 * request's entity id. If the dialog's pool has no available users, a localized notice goes to the
 * output provider, but the dialog model is still returned. On execution the dialog model is
 * removed from the view model factory and prepared for saving. It is then passed to the resource
 * request service's "ReplaceResourceRequest" operation along with the context view model in an
 * array, and the context view model is returned.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Defines the command to replace resource request with as selected
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.ResourceRequestViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ResourceRequestViewExtensionReplaceResourceRequestCommand : ExecuteWithDialogCmd<ViewModel, ReplaceResourceRequestDialogModel>
    {
        ///<inheritdoc/>
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ResourceRequestService"; }
        }

        ///<inheritdoc/>
        protected override String OperationId
        {
            get { return "ReplaceResourceRequest"; }
        }

        ///<inheritdoc/>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, ReplaceResourceRequestDialogModel inputViewModel)
        {
            // Only the request view model the command was invoked on is refreshed.
            return new List<ViewModel> { contextViewModel };
        }

        ///<inheritdoc/>
        protected override Boolean GetExecuteAsync(ViewModel contextViewModel, ReplaceResourceRequestDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        ///<inheritdoc/>
        public override ReplaceResourceRequestDialogModel QueryDialog(ViewModel contextViewModel)
        {
            ReplaceResourceRequestDialogModel dialogModel = ViewModelService.QueryViewModel<ReplaceResourceRequestDialogModel>(contextViewModel.EntityId);

            // An empty pool only adds an output message; the command is not blocked, and the
            // returned dialog simply offers no users.
            if (dialogModel.AvailableResourcePoolUsers.Count == 0)
            {
                String localizedMessage = LocalizationService.Localize("ReplaceResourceRequestDialog_Msg_NoMoreAvailableUsers");
                OutputProvider.Instance.AddMessage(localizedMessage);
            }
            return dialogModel;
        }

        ///<inheritdoc/>
        public override ViewModel Execute(ViewModel contextViewModel, ReplaceResourceRequestDialogModel dialogModel, List<ViewModel> resultViewModels, Boolean executeAsync)
        {
            // The model is removed from the factory before it is prepared and sent, yet it is
            // still used afterwards as the operation's argument.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            dialogModel.PrepareViewModelForSave();

            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, dialogModel, new ViewModel[] { contextViewModel }, true);

            // Returns the context view model itself, not a result produced by the operation.
            return contextViewModel;
        }
    }
}
