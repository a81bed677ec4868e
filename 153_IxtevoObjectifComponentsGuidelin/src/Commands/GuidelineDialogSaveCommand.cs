/*
 * Saves the guideline dialog through ViewModelService, clears its dirty flag and closes its view.
 * BeginExecute runs that same Execute as a background task with IsWorking set to true. It returns
 * at once and, once the task ends, reports any exceptions to ErrorProvider and resets IsWorking.
 */
using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands // UiCommand
{
 	[CommandPosition(200)]
    public class GuidelineDialogSaveCommand : UpdateViewCmd<GuidelineDialogModel>, IAsyncViewModelCommand
    {

    /// <summary>
    /// Only delegates to the base decision, so the save mode is whatever the base command picks for
    /// this dialog.
    /// </summary>
    protected override bool GetExecuteAsync(GuidelineDialogModel contextViewModel)
    {
            return base.GetExecuteAsync(contextViewModel);
    }

    public override void Execute(GuidelineDialogModel contextViewModel, object contextView)
    {
    		bool executeAsync = GetExecuteAsync(contextViewModel); 
			ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
    		// Reached only after the update call returns; if it throws, the dialog stays dirty and
    		// its view stays open.
    		contextViewModel.IsDirty = false;
    		this.IsWorking = false;

    		ViewModelService.ViewService.CloseView(contextView);
    }
    public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // Execute runs in a task, so BeginExecute returns before the save finishes.
            var beginExecute = Task.Factory.StartNew(() => Execute((GuidelineDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(
            task =>
            {
                // The continuation runs whether or not the task faulted; each inner exception of
                // the AggregateException is reported separately.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                this.IsWorking = false;
            });

            return;
        }
    }
}
