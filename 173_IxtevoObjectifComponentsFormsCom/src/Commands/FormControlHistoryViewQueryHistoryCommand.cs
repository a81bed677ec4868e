using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, executing a input data related <see cref="FormDialogService"/> model service operation call 
    /// and proceeding the afterwards gained <see cref="FormHistoryViewModel"/> instance to form view model with history 
    /// format in order to be shown within the view. 
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [CommandPosition(300)]
    public class FormControlHistoryViewQueryHistoryCommand : ExecuteCmd<FormControlHistoryViewModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Gets the ID of the underlying model service.
        /// </summary>
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";

        /// <summary>
        /// Gets the ID of the underlying operation.
        /// </summary>
        protected override string OperationId { get; } = "QueryHistory";

        /// <summary>
        /// Gets the view models that should be refreshed after the command has been executed.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        protected override List<ViewModel> GetViewModelsToRefresh(FormControlHistoryViewModel contextViewModel)
        {
            // Only the history view itself is refreshed after the query.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="executeAsync">'true' if this command should be executed in old, direct via model service call way.</param>
        public override ViewModel Execute(FormControlHistoryViewModel contextViewModel, bool executeAsync)
        {
            IEnumerable<ViewModel> inputViewModels = this.GetInputViewModels(contextViewModel);
            List<ViewModel> viewModelsToRefresh = this.GetViewModelsToRefresh(contextViewModel);
            // A result that is not a FormHistoryViewModel sets HistoryData to null, while IsLoaded
            // is still set to true.
            contextViewModel.HistoryData = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel.TopMostViewModel, inputViewModels, viewModelsToRefresh) as FormHistoryViewModel;
            contextViewModel.IsLoaded = true;

            // When the dialog shows a revision, the newest history entry before that revision is
            // highlighted; for a non-revision entity nothing is highlighted.
            var revisionId = contextViewModel.TopMostViewModel.EntityId as RevisionEntityId;
            if (contextViewModel.HistoryData != null && revisionId != null)
            {
                HistoryDialogService.HighlightNewestEntryBeforeRevision(contextViewModel.HistoryData.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionId);
            }

            return null;
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            // Faults from the background task are reported in the continuation, which always
            // clears IsWorking.
            Task beginExecute = Task.Factory.StartNew(() => base.Execute((FormControlHistoryViewModel)contextViewModel, contextView));
            beginExecute.ContinueWith(b =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                this.IsWorking = false;
            });
        }
    }
}
