/*
 * Applies the pattern configured in the pattern setting dialog and closes the dialog. Both paths
 * go through ApplyPattern, which drops the model from the factory and runs the apply operation.
 * Execute then clears the flags and closes the view synchronously. BeginExecute applies the
 * pattern in the background and finishes on the captured synchronization context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PatternSettingDialogSaveCommand : ViewModelCommand<PatternSettingDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// On success the view is closed here; BeginExecute runs only the operation in the
        /// background and closes the view in its continuation, which also runs after a failure.
        /// </summary>
        public override void Execute(PatternSettingDialogModel contextViewModel, object contextView)
        {
            ApplyPattern(contextViewModel);
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => ApplyPattern((PatternSettingDialogModel)contextViewModel));
            // Errors are processed and the follow-up command runs before the flags are reset and
            // the view closed. All of this happens on the synchronization context captured at call
            // time, which must exist.
            task.ContinueWith(t =>
            {
                ApplyPatternService.ProcessApplyPatternOperationErrors(task);
                ApplyPatternService.ExecuteCommandAfterApplyPatternOperation(contextViewModel, task);
                contextViewModel.IsDirty = false;
                IsWorking = false;
                ViewModelService.ViewService.CloseView(contextView);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// This is shared by both paths, so removal from the factory always comes before the apply
        /// operation.
        /// </summary>
        private static void ApplyPattern(PatternSettingDialogModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            ApplyPatternService.ExecuteApplyPatternOperation(dialogModel);
        }
    }
}
