/*
 * Saves the user story board dialog and closes it. Execute removes the model from the view model
 * factory first. It then inserts the board, querying back a UserStoryBoardViewModel, when EntityId
 * is null, and updates it otherwise. After that it clears IsDirty and IsWorking and closes the
 * view. BeginExecute runs Execute on a background task and lets a continuation report failures and
 * clear IsWorking.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UserStoryBoardDialogSaveCommand : ViewModelCommand<UserStoryBoardDialogModel>, IAsyncViewModelCommand
    {
        #region implemantation
        public override void Execute(UserStoryBoardDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
            // A null EntityId marks a board not yet stored, so it is inserted rather than updated.
            if (contextViewModel.EntityId == null) // wenn UserStoryBoard ist neu, create new
            {
                ViewModelService.InsertViewModelAndQueryResult<UserStoryBoardViewModel>(contextViewModel);
            }
            else // wenn UserStoryBoard ist vorhanden, update
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            // Reached only when the insert or update did not throw. On failure, IsDirty stays set
            // and the view remains open.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            
            // Close dialog
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a task from Task.Factory.StartNew, not on the caller's thread.
            Task beginExecute = Task.Factory.StartNew(() => { this.Execute((UserStoryBoardDialogModel)contextViewModel, contextView); });
            // The continuation clears IsWorking even when Execute threw before its own reset,
            // after sending each inner exception to ErrorProvider.
            beginExecute.ContinueWith((task) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }

        #endregion /implemantation
    }

}
