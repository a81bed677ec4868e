/*
 * Saves a MultiReviewCommentDialogModel and closes its dialog. It removes the instance from the
 * view model factory and pushes its changes through the view model service. It then clears the
 * dirty and working flags and closes the view. Any exception is reported through ErrorProvider
 * instead of being thrown.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(900)]
    public class MultiReviewCommentDialogSaveCommand : UpdateViewCmd<MultiReviewCommentDialogModel>
    {
        protected override bool GetExecuteAsync(MultiReviewCommentDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(MultiReviewCommentDialogModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

                // If the update throws, the steps below are skipped. The dialog stays open and
                // IsDirty keeps its value.
                ViewModelService.UpdateViewModel(contextViewModel);
                contextViewModel.IsDirty = false;
                this.IsWorking = false;
                // Closing comes last, so the view closes only after the update has succeeded.
                ViewModelService.ViewService.CloseView(contextView);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
    }
}
