/*
 * Tests the messenger and chat view models against recorded server operations and pushed
 * connection events. The constructor starts Component, makes Me the active database user and has
 * the application's Messenger getter read the _messenger field, which Messenger() fills later. The
 * helpers build view data: messages from Bob with one notification status row for Me, a chat "7"
 * whose users are Me and Bob, and a messenger holding that single chat with the connection id
 * "connection-1". Tests then run commands or ChatService calls and check the operation names, the
 * inputs sent and the resulting chat state.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class CollaborationTests
    {
        private const string Entities = "Ixtevo.Objectif.Components.EntityComponent.Entities.";
        private static readonly EntityId Me = new EntityId(Entities + "DatabaseUser", "1", 1);
        private static readonly EntityId Bob = new EntityId(Entities + "DatabaseUser", "2", 1);
        /// <summary>
        /// Every chat built by Chat uses this id, and its id "7" is the one the ChatService
        /// conference calls address.
        /// </summary>
        private static readonly EntityId ChatId = new EntityId(Entities + "Chat", "7", 1) { ElementAccessKind = AccessKind.All };
        private readonly Recorder<IApplication> _application = new Recorder<IApplication>();
        /// <summary>
        /// Filled by Messenger() and null until then.
        /// </summary>
        private MessengerViewModel _messenger;

        public CollaborationTests()
        {
            Component.Start();
            var user = new ActiveDatabaseUserViewModel();
            user.Init(Me);
            // The lambda reads _messenger on each call, so registering it before any messenger
            // exists still hands later commands the one loaded by Messenger().
            _application.On("get_ActiveDatabaseUser", a => user).On("get_Messenger", a => _messenger);
            ApplicationService.SetApplicationServiceInstance(new Recorder<IApplicationService>().On("get_Application", a => _application.Object).Object);
        }

        /// <summary>
        /// Chat user ids are separate from database user ids: User(Me, "11") wraps database user
        /// "1" in chat user "11" named "User 1".
        /// </summary>
        private static ChatUserViewData User(EntityId user, string id) => new ChatUserViewData { EntityId = new EntityId(Entities + "ChatUser", id, 1), DatabaseUserId = user, DatabaseUserFullName = "User " + user.Id };

        /// <summary>
        /// SendDate is 12:minute on a fixed day. The one status row for Me sets both received and
        /// read to readByMe, so readByMe false makes the message unread for Me.
        /// </summary>
        private static ChatMessageViewData Message(string id, string content, int minute, bool readByMe = true) => new ChatMessageViewData
        {
            EntityId = new EntityId(Entities + "ChatMessage", id, 1),
            Content = content,
            SendByUserId = Bob,
            SendByUserFullName = "Bob",
            SendDate = new System.DateTime(2024, 1, 1, 12, minute, 0),
            ReceivingUserMessageNotificationStatus = new ViewDataCollection<ReceivingUserMessageNotificationStatusViewData>(new List<ReceivingUserMessageNotificationStatusViewData>
            {
                new ReceivingUserMessageNotificationStatusViewData { EntityId = new EntityId(Entities + "ReceivingUserMessageNotificationStatus", "s" + id, 1), ReceivedByUserId = Me, WasReceived = readByMe, WasRead = readByMe }
            })
        };

        private static ChatViewData Chat(params ChatMessageViewData[] messages) => new ChatViewData
        {
            EntityId = ChatId,
            Name = "Bob",
            ChatUsers = new ViewDataCollection<ChatUserViewData>(new List<ChatUserViewData> { User(Me, "11"), User(Bob, "12") }),
            ChatMessages = new ViewDataCollection<ChatMessageViewData>(messages.ToList())
        };

        private MessengerViewModel Messenger(params ChatMessageViewData[] messages)
        {
            _messenger = Component.Loaded<MessengerViewModel>(new MessengerViewData
            {
                Chats = new ViewDataCollection<ChatViewData>(new List<ChatViewData> { Chat(messages) })
            });
            // The connection id is sent along with chat messages; the send test finds it as the
            // StringResult input.
            _messenger.ConnectionId = "connection-1";
            return _messenger;
        }

        [Fact]
        public void Messenger_SendsTheTypedTextIntoTheSelectedChatAndClearsTheField()
        {
            var messenger = Messenger();
            var chat = messenger.Chats.Single();
            messenger.SelectedChat = chat;
            // Surrounding spaces are typed in, and the server receives the trimmed "Hello Bob".
            chat.MessageText = "  Hello Bob ";
            Component.Server.OperationAnswer = op => op == "SendChatMessage" ? new ChatMessageViewData { EntityId = new EntityId(Entities + "ChatMessage", "30", 1), Content = "Hello Bob", SendByUserId = Me } : null;

            Component.Command(messenger, typeof(MessengerViewSendTextMessageCommand)).Execute(messenger, null);

            Assert.EndsWith("/SendChatMessage", Component.Server.Operations.Single());
            Assert.Equal("Hello Bob", Component.Server.OperationInputs.OfType<CreateChatMessageViewData>().Single().Content);
            Assert.Equal("connection-1", Component.Server.OperationInputs.OfType<ResultViewData>().Single().StringResult);
            // The server's answered message is added to the chat, and the text field ends empty.
            Assert.Equal("Hello Bob", chat.ChatMessages.Single().Content);
            Assert.Equal(string.Empty, chat.MessageText);
        }

        [Fact]
        public void OpeningTheMessenger_MarksTheSelectedChatRead()
        {
            // One unread message makes HasUnreadMessages true before the command runs.
            var messenger = Messenger(Message("20", "unread", 0, readByMe: false));
            var chat = messenger.Chats.Single();
            messenger.SelectedChat = chat;
            Assert.True(messenger.HasUnreadMessages);

            // The workspace command gets no view model or parameter and reaches the messenger
            // through the application's Messenger getter; it marks all of the user's notifications
            // read and opens the messenger in the browser pane.
            new WorkspaceMenuViewOpenChatCommand().Execute(null, null);

            Assert.EndsWith("/SetAllNotificationsStatusForDbUserToRead", Component.Server.Operations.Single());
            Assert.Equal(0, chat.UnreadMessageCount);
            Assert.False(messenger.HasUnreadMessages);
            Assert.Same(messenger, Component.Panes.CallsOf("OpenBrowserPane").Single()[0]);
        }

        [Fact]
        public void Chat_AsksForTheMessagesOlderThanItsOldestLoadedOne()
        {
            // Loaded messages are at 12:30 and 12:20, so the oldest is "new", and its 12:20 date
            // is what the request sends as DateTimeResult.
            var chat = Messenger(Message("20", "newer", 30), Message("19", "new", 20)).Chats.Single();
            var older = Chat(Message("18", "older", 10));
            older.HasStillOlderChatMessages = true;
            Component.Server.OperationAnswer = op => op == "LoadChatMessages" ? older : null;
            var load = Component.Command(chat, typeof(ChatViewLoadChatMessagesCommand));

            // Run with false, the command returns a chat view model built from the answer: that
            // one has "older" as its oldest message and the HasStillOlderChatMessages flag, while
            // the original chat keeps "new".
            var loaded = (ChatViewModel)((ChatViewLoadChatMessagesCommand)load).Execute(chat, false);

            Assert.EndsWith("/LoadChatMessages", Component.Server.Operations.Single());
            Assert.Equal(new System.DateTime(2024, 1, 1, 12, 20, 0), Component.Server.OperationInputs.OfType<ResultViewData>().Single().DateTimeResult);
            Assert.Equal("new", chat.OldestLoadedMessage.Content);
            Assert.Equal("older", loaded.OldestLoadedMessage.Content);
            Assert.True(loaded.HasStillOlderChatMessages);
        }

        [Fact]
        public void DeletingAChat_TakesTheUserOutOfItAndTheChatOffTheMessenger()
        {
            var messenger = Messenger();
            var chat = messenger.Chats.Single();
            messenger.SelectedChat = chat;
            // The delete command is taken from the chat's generic commands rather than created
            // directly.
            var delete = chat.GenericCommands.OfType<ChatCommandsDeleteCommand>().Single();

            delete.Execute(chat, null);

            Assert.EndsWith("/RemoveCurrentUserFromChat", Component.Server.Operations.Single());
            Assert.Empty(messenger.Chats);
            Assert.Null(messenger.SelectedChat);
        }

        [Fact]
        public void Messenger_FollowsTheConferencesAndOnlineStatesPushedOverTheConnection()
        {
            var messenger = Messenger();
            var chat = messenger.Chats.Single();

            // State is pushed by chat id "7" and database user id "2", which match ChatId and Bob.
            ChatService.AddRunningConference("7", "conference-1");
            ChatService.HandleUserConnected("2");

            Assert.True(chat.IsConferenceRunning);
            Assert.True(messenger.IsConferenceRunning("7"));
            Assert.True(chat.ChatUsers.Single(u => Bob.EqualsIgnoreVersion(u.DatabaseUserId)).IsConnected);

            // Removing the conference and disconnecting the user undo both flags.
            ChatService.RemoveRunningConference("7");
            ChatService.HandleUserDisconnected("2");

            Assert.False(chat.IsConferenceRunning);
            Assert.False(chat.ChatUsers.Single(u => Bob.EqualsIgnoreVersion(u.DatabaseUserId)).IsConnected);
        }

        [Fact]
        public void ConferenceDialog_SendsTheChosenProjectGroups()
        {
            var messenger = Messenger();
            var group = new EntityId(Entities + "ProjectGroup", "5", 1);
            // The dialog is built by the command's InitDialog and gets one project group "5"
            // before the create operation runs with the messenger and the dialog.
            var dialog = MessengerViewStartConferenceCommand.InitDialog();
            dialog.AddItemToProjectGroups(Component.Loaded<SelectProjectGroupViewModel>(new SelectProjectGroupViewData { EntityId = group }));

            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService", "CreateVideoConferenceChat", messenger, dialog);

            // Compared with EqualsIgnoreVersion, so only the group's type and id have to match.
            Assert.True(group.EqualsIgnoreVersion(Component.Server.OperationInputs.OfType<ConferenceDialogData>().Single().ProjectGroups.Items.Single().EntityId));
        }
    }
}
