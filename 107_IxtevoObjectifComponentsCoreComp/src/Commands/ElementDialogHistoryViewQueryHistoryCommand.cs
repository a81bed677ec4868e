/*
 * Loads the history of the element shown in the top-most dialog by calling the QueryHistory
 * operation of the named element history service. It stores the returned data on the history view
 * model and marks that model loaded. When the dialog shows a revision, the newest history entry
 * before that revision is highlighted. BeginExecute runs this on a thread-pool task, keeps
 * IsWorking true until the task ends and hands any task exceptions to the error provider.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Queries the history of an element.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ElementDialogHistoryViewQueryHistoryCommand : ExecuteCmd<ElementDialogHistoryViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementHistoryService";

        protected override string OperationId => "QueryHistory";

        protected override List<ViewModel> GetViewModelsToRefresh(ElementDialogHistoryViewModel contextViewModel)
            => new List<ViewModel> { contextViewModel };

        /// <summary>
        /// Always reports false, and the base result is discarded; any background execution comes
        /// from BeginExecute instead.
        /// </summary>
        protected override bool GetExecuteAsync(ElementDialogHistoryViewModel contextViewModel)
        {
            base.GetExecuteAsync(contextViewModel);
            return false;
        }

        public override ViewModel? Execute(ElementDialogHistoryViewModel contextViewModel, bool executeAsync)
        {
            var viewCollection = GetInputViewModels(contextViewModel);
            var viewCollectionOfViewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

            // The result is cast with as, so any other result type leaves HistoryData null.
            // IsLoaded is still set below and the highlight step is skipped.
            contextViewModel.HistoryData = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel.TopMostViewModel, viewCollection, viewCollectionOfViewModelsToRefresh) as ElementDialogHistoryDataViewModel;

            contextViewModel.IsLoaded = true;
            // Highlighting runs only when data came back and the dialog's entity id is a
            // RevisionEntityId. For example, a dialog opened on an older revision marks the newest
            // entry that precedes it.
            if (contextViewModel.HistoryData is not null && contextViewModel.TopMostViewModel.EntityId is RevisionEntityId rev)
            {
                HistoryDialogService.HighlightNewestEntryBeforeRevision(contextViewModel.HistoryData.HistoryEntries.Select(he => he.ElementHistoryEntryView), rev);
            }

            return null;
        }

        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            IsWorking = true;
            // The cast runs inside the task, so a context model of another type faults the task
            // here and is reported by the continuation below.
            var task = Task.Factory.StartNew(() => Execute((ElementDialogHistoryViewModel)contextViewModel, contextView));

            task.ContinueWith((Task t) =>
            {
                // The continuation runs whether the task succeeded or faulted. Each inner
                // exception of the aggregate is reported separately, and IsWorking is reset in
                // both cases.
                if (task.IsFaulted && task.Exception is not null)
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
