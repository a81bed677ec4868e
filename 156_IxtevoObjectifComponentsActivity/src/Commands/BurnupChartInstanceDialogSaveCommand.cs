/*
 * Saves a burn-up chart instance dialog. Execute inserts the model when it has no EntityId yet and
 * updates it otherwise, then clears its dirty and working flags and closes the view. BeginExecute
 * runs Execute on a background task and reports any failures to the error provider.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]

    public class BurnupChartInstanceDialogSaveCommand : ViewModelCommand<BurnupChartInstanceDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(BurnupChartInstanceDialogModel contextViewModel, object contextView)
        {
            // remove instance so we can commit its edited state
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

            // A null EntityId marks a model that was never stored, so it is inserted and the
            // result is queried as a BurnupChartInstanceViewModel; any other value goes to an
            // update.
            if (contextViewModel.EntityId == null)
            {
                // first save case
                ViewModelService.InsertViewModelAndQueryResult<BurnupChartInstanceViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel, isQueryResultSameTypeAsContext: false);
            }
            contextViewModel.IsDirty = false;
            IsWorking = false;

            // Reached only when the insert or update returned without throwing; on an exception
            // the dialog stays open and IsDirty keeps its value.
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute((BurnupChartInstanceDialogModel)contextViewModel, contextView));
            // The continuation runs whether the task succeeded or failed, so IsWorking is cleared
            // in both cases; each inner exception of a faulted task is added to the error
            // provider.
            task.ContinueWith(a =>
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
    }
}
