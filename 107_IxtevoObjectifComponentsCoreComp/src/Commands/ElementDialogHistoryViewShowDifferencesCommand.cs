/*
 * Compares the revisions selected in an element's history dialog by calling a replication service
 * operation on a background task, inside a read-only conversation. The selected entries are passed
 * ordered by revision point id. A null result counts as success, and a conflict browser result is
 * shown as a dialog bound to the conversation. Any other result, or any exception, is reported as
 * failure. IsRevisionCommandWorking, OperationSucceeded, OperationFailed and OperationStatus carry
 * the outcome to the view.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Shows the differences between the selected revisions of an element.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ElementDialogHistoryViewShowDifferencesCommand : ViewModelCommand<ElementDialogHistoryViewModel>
    {
        /// <summary>
        /// Service and operation are named by strings passed to ExecuteOperation, so this file
        /// holds no compile-time reference to the replication component.
        /// </summary>
        private static string ModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
        private static string OperationId = "ShowDifferencesFromRevisionToCurrentOrRevision";

        /// <summary>Executes the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ElementDialogHistoryViewModel contextViewModel, object? contextView)
        {
            // Both result flags are cleared before the task starts, so the outcome of an earlier
            // run is not shown during the new one.
            contextViewModel.IsRevisionCommandWorking = true;
            contextViewModel.OperationFailed = false;
            contextViewModel.OperationSucceeded = false;
            // The conversation is opened on the calling thread and shared with the task. Each path
            // inside the task rolls it back.
            var conversation = ViewModelService.StartConversation(Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationMode.ReadOnly);
            TaskWrapper.Instance.StartNew(
            () =>
            {
                try
                {
                    // Selected entries are ordered by RevisionPointId, so selecting entries 7 and
                    // 3 passes them as 3, 7. executeAsync false keeps the call blocking within
                    // this task.
                    var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel.TopMostViewModel, contextViewModel.HistoryData.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView).OrderBy(i => i.RevisionPointId), resultViewModels: new System.Collections.Generic.List<ViewModel>(), executeAsync: false, conversationData: conversation);
                    if (result == null)
                    {
                        contextViewModel.OperationSucceeded = true;
                        contextViewModel.OperationStatus = LocalizationService.Localize("XmICompareService_CompareSucceeded").ToString();
                    }
                    else
                    {
                        // The conflict browser receives the conversation before it is shown.
                        if (result is IConflictBrowserViewModel conflictBrowserViewModel)
                        {
                            conflictBrowserViewModel.Conversation = conversation;
                            ViewModelService.ViewService.ShowDialog(result, contextView);
                        }
                        else
                        {
                            ViewModelService.RollbackConversation(conversation);
                            // Any other non-null result becomes an exception, so the catch below
                            // reports it and sets the failure status.
                            throw new ArgumentException("ActiveXmiConflictInformation is not set.");
                        }
                    }

                    ViewModelService.RollbackConversation(conversation);
                }
                catch (Exception ex)
                {
                    ViewModelService.RollbackConversation(conversation);
                    ErrorProvider.Instance.AddError(new GeneralError(ex));
                    contextViewModel.OperationFailed = true;
                    contextViewModel.OperationStatus = LocalizationService.Localize("XmICompareService_CompareFailed").ToString();
                }
                finally
                {
                    // Clearing the flag in finally ends the busy state on success, on failure and
                    // on a thrown error alike.
                    contextViewModel.IsRevisionCommandWorking = false;
                }
            }, CancellationToken.None);
        }


        /// <summary>Determines whether this instance can execute the specified scope.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override bool CanExecute(ElementDialogHistoryViewModel contextViewModel)
        {
            // A null model, or HistoryData that has not been loaded yet, disables the command.
            if (contextViewModel is null || contextViewModel.HistoryData is null)
            {
                return false;
            }

            var isSelectedCount = contextViewModel.HistoryData.HistoryEntries.Count(i => i.IsSelected);
            // The command is enabled only with exactly one or two selected entries; zero, three or
            // more disable it.
            return (isSelectedCount == 1) || (isSelectedCount == 2);
        }
    }
}
