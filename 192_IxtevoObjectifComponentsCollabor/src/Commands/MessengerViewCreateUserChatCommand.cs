/*
 * Creates a chat with a user picked from a database-user selection dialog, or reopens the chat
 * that already exists. The dialog's list comes from the browser service's
 * QueryBrowserForSelectDatabaseUsers operation, and SetupDialog removes the active user from it.
 * ProcessSelection then either selects the chat already shared with the chosen user or asks the
 * messenger service to create one, and adds it to the messenger's chats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MessengerViewCreateUserChatCommand : SelectFromDialogAndProcessCmd<MessengerViewModel, SelectDatabaseUserDialogModel>
    {
        #region Const

        private const string CreateChatModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService";
        private const string CreateChatOperationId = "CreateUserChat";
        private const string BrowserModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string QueryDialogOperationId = "QueryBrowserForSelectDatabaseUsers";
        
        #endregion

        #region SelectFromDialogAndProcessCmd

        protected override string ModelServiceId => BrowserModelServiceId;
        protected override string OperationId => QueryDialogOperationId;

        protected override void SetupDialog(MessengerViewModel contextViewModel, SelectDatabaseUserDialogModel dialogModel)
        {
            // Reset is disabled and the active user is taken out of the list, so the active user
            // is not offered as a chat partner. Without an active user the list stays as loaded.
            dialogModel.IsResetDisabled = true;

            if (ApplicationService.ActiveDatabaseUser != null)
            {
                var dbu = dialogModel.DatabaseUsers.FirstOrDefault(user => user.EntityId.EqualsIgnoreVersion(ApplicationService.ActiveDatabaseUser.EntityId));
                if (dbu != null)
                {
                    dialogModel.RemoveItemFromDatabaseUsers(dbu);
                }
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(MessengerViewModel contextViewModel, SelectDatabaseUserDialogModel dialogModel)
        {
            // A selection that is not a SelectDatabaseUserViewModel, including no selection, does
            // nothing and returns null.
            if (dialogModel.SelectedElement is SelectDatabaseUserViewModel selectedUser)
            {
                var chat = contextViewModel.GetChatBetweenCurrentUserAndDatabaseUser(selectedUser);
                // If the current user already shares a chat with the chosen user, that chat is
                // selected and no new one is created.
                if (chat != null)
                {
                    contextViewModel.SelectedChat = chat;
                    return null;
                }

                // The messenger's connection id is passed to the create operation as a
                // ResultViewModel in the context list.
                var contextData = new ResultViewModel() { StringResult = contextViewModel.ConnectionId };
                contextData.InitNew();
                chat = ViewModelService.ExecuteOperation(CreateChatModelServiceId, CreateChatOperationId, selectedUser, new ViewModel[] { contextData }, new ViewModel[0]) as ChatViewModel;
                // When a WPF application exists, the chat is added on its dispatcher thread;
                // without one it is added directly on the current thread.
                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        contextViewModel.AddItemToChats(chat, true);
                    });

                }
                else
                {
                    contextViewModel.AddItemToChats(chat, true);
                }
            }

            // Null is returned on every path, so this step hands no view models back to the base
            // command.
            return null;
        }

        #endregion
    }
}
