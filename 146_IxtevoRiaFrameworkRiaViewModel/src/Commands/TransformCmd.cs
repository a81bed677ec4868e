/*
 * Runs a transformation operation that may need a target package chosen by the user. The first
 * ExecuteOperation call sends no inputs. If its result is a TSelectTargetPackageDialogModel, that
 * result is shown as a dialog. On acceptance, the same operation runs again with the package from
 * GetParentPackageFromDialog as its only input. A wait cursor is shown while operations run and is
 * reset in a finally block on every path, including exceptions.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

using System.Collections.Generic;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    public abstract class TransformCmd<TContextViewModel, TSelectTargetPackageDialogModel> : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TSelectTargetPackageDialogModel : ViewModel, new()
    {
        protected abstract string ModelServiceId { get; }
        protected abstract string OperationId { get; }

        protected abstract ViewModel GetParentPackageFromDialog(TSelectTargetPackageDialogModel dialog);

        protected virtual bool GetExecuteAsync(TContextViewModel contextViewModel)
        {
            return ViewModelService.ExecuteAsyncByDefault;
        }
        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }
        protected virtual List<ViewModel> GetViewModelsToRefresh(TContextViewModel contextViewModel)
        {
            // By default nothing is refreshed, and the same list is passed to both operation
            // calls.
            return new List<ViewModel>();
        }
        protected virtual string GetTransformationFinishedMessage()
        {
            // This is the fixed default text of the completion message written to OutputProvider.
            // Override it to change the wording.
            return "Transformation abgeschlossen.";
        }
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

            try
            {
                bool executeAsync = GetExecuteAsync(contextViewModel);

                List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
                // The first pass sends an empty input list, and the view model it returns decides
                // whether a second pass follows.
                ViewModel transformResult = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                                               contextViewModel,
                                                                               new List<ViewModel>(),
                                                                               viewModelsToRefresh,
                                                                               executeAsync,
                                                                               null);

                if (transformResult != null && transformResult is TSelectTargetPackageDialogModel)
                {
                    // The wait cursor is lifted before the dialog opens so the user can work in
                    // it. It is set again before the second pass.
                    ViewModelService.CursorService.ResetOverrideCursor();

                    if (ViewModelService.ViewService.ShowDialog(transformResult, contextView))
                    {
                        // The chosen package becomes the single input of the second pass, which
                        // reuses executeAsync and the refresh list from the first pass.
                        List<ViewModel> parentPackages = new List<ViewModel>() { GetParentPackageFromDialog((TSelectTargetPackageDialogModel)transformResult) };
                        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

                        ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                           contextViewModel,
                                                           parentPackages,
                                                           viewModelsToRefresh,
                                                           executeAsync,
                                                           null);
                        // The message is written only when the dialog is accepted. Cancelling ends
                        // the command with no message and no second pass.
                        OutputProvider.Instance.AddMessage(GetTransformationFinishedMessage());
                    }
                }
                else
                {
                    // Any other result, including null, counts as a transformation finished in one
                    // pass.
                    OutputProvider.Instance.AddMessage(GetTransformationFinishedMessage());
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
