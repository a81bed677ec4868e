using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Command for saving Personal Access Token dialog
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class DatabaseUserAccessTokenDialogSaveCommand : ViewModelCommand<DatabaseUserAccessTokenDialogModel>, IAsyncViewModelCommand
    {
        //we need serviceId and operationId, because when we will add a new token, the index in the grid control will update. In this case, passing the conext view, will not retrieve any 
        //context of type AccessTokenViewModel,
        //not passing the context view, the MI view is always closed, hence we need the services ids as base
        private const string ServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

        private const string OperationId = "CreateAccessToken";

        private const string ErrorLocalizationKey_NoTokenCreated = "AccessTokenViewSaveCommand_No_Token_Created";

        private const string ErrorLocalizationKey_TokenCanBeOnlyCreated = "AccessTokenViewSaveCommand_TokenCanBeOnlyCreated";

        /// <summary>
        /// Rejects an empty token and any token whose entity already has a non-zero version, so
        /// only new tokens are saved.
        /// </summary>
        public override void Execute(DatabaseUserAccessTokenDialogModel contextViewModel, object? contextView)
        {
            if (string.IsNullOrEmpty(contextViewModel.Token))
            {
                AddErrorMessage(ErrorLocalizationKey_NoTokenCreated);
                return;
            }

            // A version other than 0 means the token already exists and may not be saved again.
            if ((contextViewModel.EntityId != null) && contextViewModel.EntityId.Version != 0) //A Token can be created only
            {
                AddErrorMessage(ErrorLocalizationKey_TokenCanBeOnlyCreated);
                return;
            }

            CreateToken(contextViewModel);

            // Marked clean before closing so the dialog does not report unsaved changes.
            contextViewModel.IsDirty = false;

            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        #region Async Commands

        /// <summary>
        /// Runs the save on a worker task; any exception goes to the error provider, and IsWorking
        /// is cleared either way.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((DatabaseUserAccessTokenDialogModel)contextViewModel, contextView);
            });

            task.ContinueWith(t =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }

        #endregion Async Commands

        /// <summary>
        /// The dialog is removed from the factory before the operation, and the operation runs on
        /// the parent view model so the parent token list is what gets refreshed.
        /// </summary>
        private static void CreateToken(DatabaseUserAccessTokenDialogModel contextViewModel)
        {
            //remove the dialog-object from the ViewModelFactory
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            //execute the service
            ViewModel contextVmToRecover = contextViewModel.ParentViewModel;
            List<ViewModel> outputViewModelsToRecover = new List<ViewModel>() { contextVmToRecover };

            ViewModelService.ExecuteOperation(ServiceId, OperationId, contextVmToRecover, contextViewModel, outputViewModelsToRecover, false, null);
        }

        /// <summary>
        /// Shows the localized text for the key as an error in the output provider.
        /// </summary>
        private void AddErrorMessage(string localizationKey)
        {
            OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationManager.Instance.LocalizeString(localizationKey));
        }
    }
}
