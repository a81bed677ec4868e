/*
 * Saves the chat dialog through the messenger service and closes the dialog. A dialog with no
 * EntityId runs CreateChat, and the new chat is added to the messenger. Otherwise UpdateChat runs
 * against the chat already loaded in the messenger, keeping its message paging state. BeginExecute
 * runs the same save on a background task, holds IsWorking true while it runs and reports failures
 * to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The save command for a ChatDialog
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class ChatDialogSaveCommand : ViewModelCommand<ChatDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Service on which both the create and the update operations run.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string CreateOperationId = "CreateChat";
        private const string UpdateOperationId = "UpdateChat";

        /// <summary>
        /// Executes the save command
        /// </summary>
        public override void Execute(ChatDialogModel contextViewModel, object contextView)
        {
            Save(contextViewModel, contextView);
        }

        /// <summary>
        /// Executes the actual save and closes the dialog
        /// </summary>
        public ChatViewModel Save(ChatDialogModel contextViewModel, object contextView)
        {
            // Removing the dialog model from the view model factory happens before any service
            // call.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            ChatViewModel result = null;
            var messengerViewModel = ApplicationService.Messenger as MessengerViewModel;
            // A null EntityId means the dialog describes a chat not yet stored, so CreateChat
            // runs.
            var isNew = contextViewModel.EntityId == null;
            // The messenger's ConnectionId goes to the server as StringResult, as in the delete
            // command. A null messenger throws here.
            var execViewModel = new ResultViewModel { StringResult = messengerViewModel.ConnectionId };
            execViewModel.InitNew();
            if (!isNew)
            {
                // we must synchronize!
                var syncData = new List<ViewModel>();
                // We need to remove the chat that is already added by serverside change
                result = messengerViewModel.Chats.FirstOrDefault(c => c.EntityId.EqualsIgnoreVersion(contextViewModel.EntityId));
                // If the chat is loaded locally, its running-conference flag is sent as
                // BooleanResult.
                if (result != null)
                {
                    execViewModel.BooleanResult = result.IsConferenceRunning;
                    syncData.Add(result);
                }

                // The paging state is captured before the update and restored afterwards, so the
                // update cannot reset it. Example: a chat that still had older messages keeps
                // HasStillOlderChatMessages true.
                var hasMore = result != null && result.HasStillOlderChatMessages;
                var oldestLoadedMessageId = result?.OldestLoadedMessage?.EntityId;
                // The update targets the loaded chat if found, otherwise the dialog model itself;
                // the result view model and the dialog model are its inputs.
                ViewModelService.ExecuteOperation(ModelServiceId, UpdateOperationId, (ViewModel)result ?? contextViewModel, new ViewModel[] { execViewModel, contextViewModel }, new List<ViewModel>(), false, null);
                if (result != null)
                    result.HasStillOlderChatMessages = hasMore;
                if (oldestLoadedMessageId != null)
                {
                    // The oldest message is looked up again by id, ignoring version, in the chat's
                    // current messages; if it is gone, OldestLoadedMessage becomes null.
                    result.OldestLoadedMessage = result.ChatMessages.FirstOrDefault(cm => cm.EntityId.EqualsIgnoreVersion(oldestLoadedMessageId));
                }
            }
            else
            {
                // The as-cast yields null if the operation does not return a ChatViewModel.
                result = ViewModelService.ExecuteOperation(ModelServiceId, CreateOperationId, contextViewModel, new ViewModel[] { execViewModel, contextViewModel }, new ViewModel[0], false, null) as ChatViewModel;
                var messenger = ApplicationService.Messenger as MessengerViewModel;
                if (messenger != null)
                {
                    // Without a WPF Application, the chat is only added; it is not selected and no
                    // pane is opened.
                    if (Application.Current != null)
                    {
                        // Invoke marshals the work to the UI thread and waits for it, since Save
                        // can run on the task started in BeginExecute.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            messenger.AddItemToChats(result);
                            messenger.SelectedChat = result;
                            WpfViewService.PaneService.OpenBrowserPane(messengerViewModel);
                        });
                    }
                    else
                    {
                        messenger.AddItemToChats(result);
                    }
                }
            }
            // Clearing IsDirty before the view closes marks the dialog as saved.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
            return result;
        }

        /// <summary>
        /// Executes the inherited task
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, so the command reads as busy immediately.
            IsWorking = true;
            var beginExecute = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((ChatDialogModel)contextViewModel, contextView));
            // The continuation runs whether the task succeeded or failed. Each inner exception of
            // a fault goes to ErrorProvider, and IsWorking is reset in either case.
            beginExecute.ContinueWith(new Action<System.Threading.Tasks.Task>(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    foreach (var e in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(e);
                IsWorking = false;
            }));
        }
    }
}
