/*
 * Saves the pattern dialog. A model without an EntityId is inserted and queried back as a
 * PatternViewModel; otherwise it is updated. Afterwards the dirty and busy flags are cleared, the
 * view is closed, and stereotypes with pattern commands are refreshed. BeginExecute runs the same
 * steps on a background task and logs any faults.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class PatternDialogSaveCommand : ViewModelCommand<PatternDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            // The model is taken out of the factory before the insert or update is sent.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

            // A null EntityId marks a pattern that has not been stored yet, so it takes the insert
            // path.
            if(contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<PatternViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            contextViewModel.IsDirty = false;
            // IsWorking is cleared both here and in the continuation of BeginExecute. If saving
            // throws, the lines after it are skipped, so the view stays open and only the
            // continuation resets the flag.
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
            PatternService.RefreshStereotypesWithPatternCommands(contextViewModel);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((PatternDialogModel)contextViewModel, contextView));
            task.ContinueWith(t =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                IsWorking = false;
            });
        }
    }
}
