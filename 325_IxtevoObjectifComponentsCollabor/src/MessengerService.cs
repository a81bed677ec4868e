/*
 * Serves the messenger and video conference operations of a client: ExecuteCommand maps an
 * operation id string to one handler, and each handler takes the RIA session, a context entity and
 * input view datas. Chats, chat users, messages and per-recipient notification status rows are
 * read and written through the session and through NHibernate HQL or SQL queries. Live pushes go
 * out through SignalRService, and conference state through VideoConferenceWebSocketClient. The
 * recipients of a chat are its direct users plus every user reached through its project groups,
 * and most handlers reuse that set. Pushes tied to new data are mostly registered on
 * AfterTransactionCommitEvent, so they run only once the write is committed.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices
{
    /// <summary>
    /// Keeps no instance state apart from the page-size constant, so every handler works only
    /// through its arguments and static services, and no call depends on an earlier one on the same
    /// instance.
    /// </summary>
    public class MessengerService : IModelService
    {
        /// <summary>
        /// Page size for LoadChatMessages. The query asks for one row more (51), so that getting
        /// exactly 51 rows back shows that older messages still exist.
        /// </summary>
        private const int LOAD_CHAT_MESSAGE_COUNT = 50;

        /// <summary>
        /// Builds the full messenger model: endpoint settings, every chat visible to the current
        /// user and, per chat, the messages to show. When the client sends its current
        /// MessengerViewData along with the ChatMessageViewData items it already holds, only the
        /// missing part is loaded per chat. Without that input, every chat gets its initial unread
        /// or last-sender messages.
        /// </summary>
        public ViewData QueryMessenger(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Settings are copied from CurrentEndpoint on every call, so a changed endpoint
            // setting reaches the client with its next messenger query.
            var messengerViewData = ViewDataServiceFactory.InitViewData<MessengerViewData>(session);
            messengerViewData.SignalRAddress = CurrentEndpoint.SignalRAddress;
			messengerViewData.IsWebRTCEnabled = CurrentEndpoint.IsWebRTCServerEnabled;
            messengerViewData.AutomaticRefreshTimeInSeconds = CurrentEndpoint.MessengerAutomaticRefreshTimeInSeconds;
			messengerViewData.ShowOnlineStatus = CurrentEndpoint.MessengerShowOnlineStatus;

            // The current user decides which chats are returned; GetChatViewDatas may also create
            // that user's system chat if none exists yet.
            var currentDbUser = session.GetDatabaseUser();
            
            messengerViewData.Chats = GetChatViewDatas(session, currentDbUser);
            
            // inputViewDatas contains information about currently opened chat for which 
            // new chat messages should be loaded and also send back to client.
            // otherwise just return chat data without any messages.
            var inputThreadViewData = inputViewDatas.FirstOrDefault(vd => vd is MessengerViewData) as MessengerViewData;
            // A MessengerViewData among the inputs means a refresh of a messenger the client
            // already shows, not a first load.
            if (inputThreadViewData != null)
            {
                // now load all loaded chat messages of the selected chat and compare it with
                // the corresponding chat from the database to see the chat messages were 
                // deleted in the database.
                var loadedChatMessages = inputViewDatas.Where(vd => vd is ChatMessageViewData).Cast<ChatMessageViewData>();
                // Only messages that can still be loaded from the database are kept; an id whose
                // message was deleted gives null and is dropped, so such a chat falls through to
                // the other branches below.
                var chatMessages = new List<ChatMessage>();

                foreach (var chatMessage in loadedChatMessages)
                {
                    var loadedChatMessage = EntityService.QueryEntity<ChatMessage>(session, chatMessage.EntityId);
                    if (loadedChatMessage != null)
                    {
                        chatMessages.Add(loadedChatMessage);
                    }
                }

                // The messenger and each chat keep the client's InstanceId, so the client can
                // match the new view datas against the instances it already holds.
                messengerViewData.InstanceId = inputThreadViewData.InstanceId;

                // set instance ids for all instances for client to be able to match viewdata instances correctly
                foreach (var chatViewData in messengerViewData.Chats.Items)
                {
                    // Chats are matched by their string Id; a chat the client does not know yet
                    // keeps a fresh InstanceId.
                    var chatVDInstance = inputThreadViewData.Chats?.Items?.FirstOrDefault(c => c.Id == chatViewData.Id);

                    if (chatVDInstance != null)
                    {
                        chatViewData.InstanceId = chatVDInstance.InstanceId;
                    }

                    // Takes the first client-held message (in input order) that belongs to this
                    // chat; its SendDate is the lower bound for reloading.
                    var chatMessage = chatMessages.FirstOrDefault(cm => cm.Chat.Id.ToString() == chatViewData.Id);
                    
                    if (chatMessage != null)
                    {
                        // offer only messages that are newly written messages to client.
                        // all older messages are loaded on demand.
                        var initialMessages = QueryNewerChatMessages(session, chatMessage.SendDate, chatMessage.Chat.Id.ToString());

                        // All messages sent at or after that date are returned in ascending order.
                        // Because the bound is inclusive, the anchor message itself is included
                        // again.
                        chatViewData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, initialMessages);
                        // Flags the collection as only part of the chat's messages; older ones are
                        // fetched separately through LoadChatMessages.
                        chatViewData.ChatMessages.IsSubset = true;
                    }
                    else if (inputThreadViewData.SelectedChatId != null && inputThreadViewData.SelectedChatId.EqualsIgnoreVersion(chatViewData.EntityId))
                    {
                        // A selected chat for which the client holds no messages gets the newest
                        // page of 50 messages, with HasStillOlderChatMessages set when more exist.
                        var chat = EntityService.QueryEntity<Chat>(session, chatViewData.EntityId);

                        LoadChatMessages(session, chatViewData, chat, null);
                    }
                    else
                    {
                        // Any other chat is loaded the same way as on a first load, through the
                        // unread and last-sender rules.
                        LoadInitalMessagesForChat(session, chatViewData);
                    }
                }
            }
            else
            {
                // First load: no client state exists, so every chat gets its initial messages.
                LoadInitalMessagesForChats(session, messengerViewData.Chats.Items);
            }

            return messengerViewData;
        }

        /// <summary>
        /// Load the initial chat messages.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="chatDatas">The existing chats.</param>
        private void LoadInitalMessagesForChats(RiaSession session, List<ChatViewData> chatDatas)
        {
            // Runs one entity load and up to three queries per chat, so the cost grows with the
            // number of chats.
            foreach (var chatData in chatDatas)
            {
                LoadInitalMessagesForChat(session, chatData);
            }
        }

        /// <summary>
        /// Load the initial chat messages.
        /// </summary>
        /// <remarks>Loads the unread chat messages (at most 100) if an unread message exists.</remarks>
        /// <param name="session">The RIA session.</param>
        /// <param name="chatData">The existing chat.</param>
        private void LoadInitalMessagesForChat(RiaSession session, ChatViewData chatData)
        {
            // Reloads the Chat entity from the view data's EntityId so that its users, messages
            // and cleared date can be read.
            var chat = EntityService.QueryEntity<Chat>(session, chatData.EntityId);
            // The current user's ChatUser can be null, for example when the user only sees the
            // chat through a project group; then no cleared date limits the queries.
            var chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == session.GetDatabaseUser());

            // A chat without messages is left with whatever ChatMessages the view data already
            // has.
            if (chat.ChatMessages.Any())
            {
                // Looks for the current user's oldest unread message that was sent after the user
                // last cleared the chat.
                var oldest = QueryOldestUnreadMessage(session, chat.Id.ToString(), chatUser?.ChatClearedDate);
                List<ChatMessage> initialMessages = null;
                if (oldest != null)
                {
                    // Loads everything from that unread message onward, including newer messages
                    // that were already read, in ascending order.
                    initialMessages = QueryNewerChatMessages(session, oldest.SendDate, chat.Id.ToString());
                }

                // if only a few messages are unread -> load all unread messages
                if (initialMessages != null && initialMessages.Count < 100)
                {
                    // Example: with 30 messages from the oldest unread onward, all 30 are sent to
                    // the client.
                    chatData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, initialMessages);
                }
                else if (initialMessages != null && initialMessages.Count >= 100)
                    // else -> load the newest 100 messages and set oldest as not allowed to scroll down.
                {
                    // Reverse, Take(100) and Reverse keep the newest 100 in ascending order;
                    // example: 150 messages keep the 51st to the 150th, and the first 50 unread
                    // are left for loading on demand.
                    var take100FromOldestAlt = initialMessages.Reverse<ChatMessage>().Take(100).Reverse<ChatMessage>();
                    chatData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, take100FromOldestAlt);
                    // Tells the client that the oldest unread message is not among the loaded
                    // ones.
                    chatData.IsSetOldestUnreadMessageNotAllowed = true;
                }
                else
                {
                    // Get the date from a message that has this user as last sender
                    // because of the possible scenario that the awaiting/sending root message is expected to be rendered.

                    var subChat = new List<ChatMessage>();

                    // No unread message exists, so the loop walks from the newest message
                    // backwards.
                    foreach (var chatMessage in chat.ChatMessages.Reverse<ChatMessage>())
                    {
                        //Abort if the chat was cleared
                        if (chatUser != null && chatUser.ChatClearedDate.HasValue && chatMessage.SendDate <= chatUser.ChatClearedDate.Value)
                        {
                            // Messages at or before the user's cleared date are hidden for this
                            // user, so the walk stops there.
                            break;
                        }

                        // Messages are collected newest first, and the collection is built in that
                        // order.
                        subChat.Add(chatMessage);

                        // A message with no sender and a blank sender name is a system
                        // notification (see SendInternalChatNotificationMessage). The loop keeps
                        // going through such messages and stops after the first message written by
                        // a user. Example: with U1, U2, S1, S2 (oldest first) it collects S2, S1
                        // and U2.
                        if (!(chatMessage.SendByUser == null && string.IsNullOrWhiteSpace(chatMessage.SendByUserFullName)))
                        {
                            break;
                        }
                    }

                    // some places have this check emptyViewHasLastMessage but not here and crash when there are no messages.
                    // In this case, we just load the chat UI without "last sender messages". 
                    if (subChat.Any())
                    {
                        // Only set when something was collected, so a chat whose messages all lie
                        // before the cleared date keeps its current ChatMessages.
                        chatData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, subChat);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the user's ordered chat list into view datas; the order from
        /// GetChatsFromDatabaseUser, with the system chat first, is kept.
        /// </summary>
        private ViewDataCollection<ChatViewData> GetChatViewDatas(RiaSession session, DatabaseUser currDbUser)
        {
            var chats = GetChatsFromDatabaseUser(session, currDbUser);
            return ViewDataServiceFactory.QueryViewDataCollection<ChatViewData>(session, chats);
        }

        /// <summary>
        /// Starts an ad hoc video conference for the chat given as ChatViewData. Participants come
        /// from the dialog's selected users plus all members of its selected project groups,
        /// resolved recursively.
        /// </summary>
        public ViewData QueryConference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both a ConferenceDialogData and a ChatViewData must be among the inputs; a missing
            // one throws before anything is created.
            var conferenceDialogData = inputViewDatas.FirstOrDefault(v => v is ConferenceDialogData) as ConferenceDialogData;

            if (conferenceDialogData == null)
            {
                throw new Exception("inputViewData must be of type ConferenceDialogData");
            }

            var chatData = inputViewDatas.FirstOrDefault(v => v is ChatViewData) as ChatViewData;

            if (chatData == null)
            {
                throw new Exception("inputViewData must be of type ConferenceDialogData");
            }

            // May collect the same user several times (picked directly and through a group);
            // CreateVideoConference removes those duplicates.
            var dbUsers = new List<DatabaseUser>();
            if (conferenceDialogData.DatabaseUsers != null && conferenceDialogData.DatabaseUsers.Items != null)
            {
                var selectedDatabaseUserIds = conferenceDialogData.DatabaseUsers.Items
                    .Where(dbu => dbu.EntityId != null)
                    .Select(dbu => dbu.EntityId);
                // Entries without an EntityId are skipped before the users are loaded in one
                // collection query.
                dbUsers.AddRange(ViewDataServiceFactory.QueryEntityCollection<DatabaseUser>(session, selectedDatabaseUserIds));
            }
            if (conferenceDialogData.ProjectGroups != null && conferenceDialogData.ProjectGroups.Items != null)
            {
                var selectedProjectGroupIds = conferenceDialogData.ProjectGroups.Items
                    .Select(i => i.EntityId)
                    .Where(i => i != null);
                foreach (var projectGroupId in selectedProjectGroupIds)
                {
                    // An id that does not resolve to a ProjectGroup is ignored.
                    var projectGroup = EntityService.QueryEntity(session, projectGroupId) as ProjectGroup;
                    if (projectGroup != null)
                    {
                        dbUsers.AddRange(GetAllProjectGroupMemberUsers(projectGroup));
                    }
                }
            }
            
            // The chat's string Id goes into the conference and into every invite.
            return CreateVideoConference(session, dbUsers, conferenceDialogData.Name, chatData.Id);
        }

        /// <summary>
        /// Creates the conference description returned to the caller and sends a SignalR invite to
        /// every participant except the current user. The list passed in is changed: the current
        /// user is added to it.
        /// </summary>
        private ConferenceViewData CreateVideoConference(RiaSession session, List<DatabaseUser> databaseUsers, string name, string chatId)
        {
			var currentDbUser = session.GetDatabaseUser();
            
			// Adds the caller so that the caller is always a participant, even when the selection
			// left them out.
			databaseUsers.Add(currentDbUser);
			// Grouping by Id and taking the first of each group removes duplicates, whether they
			// come from several groups or from the caller being selected too.
			var uniqueDatabaseUsers = databaseUsers
				.GroupBy(dbu => dbu.Id)
                .Select(g => g.First()).ToList();

			var conferenceViewData = new ConferenceViewData();
            conferenceViewData.ConferenceUsers = ViewDataServiceFactory.QueryViewDataCollection<ConferenceUserViewData>(session, uniqueDatabaseUsers);
            // The id joins the creator's user id and the local time as a string, so two
            // conferences started by one user at the same moment of the string's precision get the
            // same id.
            conferenceViewData.ConferenceId = $"{currentDbUser.Id}_{DateTime.Now}";
			// Built as "url:port/" from the endpoint's WebRTC settings;
			// JoinExistingVideoConference builds the same string.
			conferenceViewData.ServerEndpoint = CurrentEndpoint.WebRTCServerUrl + ":" + CurrentEndpoint.WebRTCServerPort.ToString() + "/";
            conferenceViewData.ChatId = chatId;

            // tmpName is the name invitees see; it can differ from the name returned to the
            // caller.
            string tmpName = String.Empty;
            
            if (String.IsNullOrEmpty(name))
            {
                // for non group chats, the name must be set here.
                tmpName = currentDbUser.FullName;
                // For a nameless chat, the caller sees the first other participant's name while
                // the invitees see the caller's name. Example: A calls B, so A's view shows "B"
                // and B's invite shows "A". With no other participant the name is null.
                conferenceViewData.Name = conferenceViewData.ConferenceUsers.Items
                    .FirstOrDefault(i => i.Id != currentDbUser.Id.ToString())?.FullName;
            }
            else
            {
                // A named chat or dialog shows the same name to everyone.
                conferenceViewData.Name = name;
                tmpName = name;
            }

            // The caller is skipped by comparing string ids, so the caller gets no invite.
            foreach (var conferenceUser in conferenceViewData.ConferenceUsers.Items.Where(i => i.Id != currentDbUser.Id.ToString()))
            {
                // One invite per participant, carrying the caller's id and name, the conference
                // id, the display name, the server endpoint and the chat id.
                SignalRService.SendVideoConferenceInvite(
                    conferenceUser.Id,
                    currentDbUser.Id.ToString(),
                    currentDbUser.FullName,
                    conferenceViewData.ConferenceId,
                    tmpName,
                    conferenceViewData.ServerEndpoint,
                    chatId);
            }

            return conferenceViewData;
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive operation id; each branch passes all arguments to
        /// the handler of the same name, apart from "CreateChat". Handlers that only push
        /// notifications return null, and that null is returned to the caller.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData model = null;

            if (operationId == "QueryMessenger")
            {
                model = QueryMessenger(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryConference")
            {
                model = QueryConference(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendMessage")
            {
                model = SendMessage(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "NotifyNewChatCreated")
            {
                model = NotifyNewChatCreated(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAreCollaborationFeaturesDisabled")
            {
                model = QueryAreCollaborationFeaturesDisabled(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendVideoConferenceInvite")
            {
                model = SendVideoConferenceInvite(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateVideoConferenceChat")
            {
                model = CreateVideoConferenceChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryChatWithDatabaseUser")
            {
                model = QueryChatWithDatabaseUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetNotificationStatusToWasRead")
            {
                model = SetNotificationStatusToWasRead(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateChat")
            {
                // "CreateChat" is served by CreateGroupChat, so any chat created this way is a
                // group chat.
                model = CreateChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateChat")
            {
                model = UpdateChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveCurrentUserFromChat")
            {
                model = RemoveCurrentUserFromChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendChatMessage")
            {
                model = SendChatMessage(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetNotificationStatusToWasReceived")
            {
                model = SetNotificationStatusToWasReceived(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "StartVideoConferenceForChat")
            {
                model = StartVideoConferenceForChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateUserChat")
            {
                model = CreateUserChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateGroupChat")
            {
                model = CreateGroupChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryRunningConferences")
            {
                model = QueryRunningConferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "JoinExistingVideoConference")
            {
                model = JoinExistingVideoConference(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendNewConferenceToCollaborationNodeJs")
            {
                model = SendNewConferenceToCollaborationNodeJs(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryIsSignalRServerEnabled")
            {
                model = QueryIsSignalRServerEnabled(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryIsUserConnected")
            {
                model = QueryIsUserConnected(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAreUsersConnected")
            {
                model = QueryAreUsersConnected(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryIsUserInCall")
            {
                model = QueryIsUserInCall(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAreUsersInCall")
            {
                model = QueryAreUsersInCall(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendUserHasDeclinedInvite")
            {
                model = SendUserHasDeclinedInvite(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendCloseInvites")
            {
                model = SendCloseInvites(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryIsCurrentUserInConference")
            {
                model = QueryIsCurrentUserInConference(session, contextEntity, inputViewDatas, filter);
                
            }
            else if (operationId == "QueryConnectedUsers")
            {
                model = QueryConnectedUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteChatHistory")
            {
                model = DeleteChatHistory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateChatForElement")
            {
                model = CreateChatForElement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendInternalChatNotificationMessage")
            {
                model = SendInternalChatNotificationMessage(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LoadChatMessages")
            {
                model = LoadChatMessages(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveChat")
            {
                model = RemoveChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SendMessageInSystemChat")
            {
                model = SendMessageInSystemChat(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetAllMessagesOnRead")
            {
                model = SetAllMessagesOnRead(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetAllNotificationsStatusForDbUserToRead")
            {
                model = SetAllNotificationsStatusForDbUserToRead(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not listed above throws, and nothing has been changed when it does.
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return model;
        }

        /// <summary>
        /// Returns the user's chats with the system chat first, then the other direct-user chats,
        /// then the chats of every project group the user belongs to directly or through nested
        /// groups.
        /// </summary>
        private static IEnumerable<Chat> GetChatsFromDatabaseUser(RiaSession session, DatabaseUser dbUser)
        {
            // The same NHibernate session serves both the user and the group queries.
            var nHibernateSession = session.GetNHibernateSession();
            List<Chat> chats = new List<Chat>();

            // Load the user chats.
            List<Chat> userChats = GetUserChats(nHibernateSession, dbUser).ToList();
            // With userChats given and no owner, GetSystemChat picks the first system chat from
            // the list, or creates and saves one for the session's current user when the list has
            // none. This is why a messenger query can write to the database.
            Chat systemChat = GetSystemChat(session, userChats);

            // The system chat is moved out of its place in the list so that it can be put in
            // front.
            if (systemChat != null)
            {
                userChats.Remove(systemChat);
                chats.Add(systemChat);
            }
            // Chats the user marked as deleted are already absent, because GetUserChats filters on
            // HasChatDeleted.
            chats.AddRange(userChats);

            // Add group chats that are not ordered by now -> the system chat is first anyway :)
            chats.AddRange(GetGroupChats(nHibernateSession, dbUser));

            // Distinct drops a chat that the user reaches both directly and through a group,
            // keeping its first position.
            return chats.Distinct();
        }

        /// <summary>
        /// HQL over ChatUser: every chat in which this user has a ChatUser row not flagged
        /// HasChatDeleted. Group-derived chats are not found here.
        /// </summary>
        private static IEnumerable<Chat> GetUserChats(ISession nHibernateSession, DatabaseUser dbUser)
        {
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cu.Chat");
            hql.AppendLine("FROM ChatUser cu");
            hql.AppendLine("WHERE cu.DatabaseUser.Id = :databaseUserId");
            hql.AppendLine("AND cu.HasChatDeleted = false");

            return nHibernateSession.CreateQuery(hql.ToString())
                .SetParameter("databaseUserId", dbUser.Id)
                .List<Chat>();
        }

        /// <summary>
        /// Same query as GetUserChats but limited to system chats; only the first match is used
        /// when several exist.
        /// </summary>
        private static Chat GetDatabaseUserSystemChat(ISession nHibernateSession, DatabaseUser dbUser)
        {
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cu.Chat");
            hql.AppendLine("FROM ChatUser cu");
            hql.AppendLine("WHERE cu.DatabaseUser.Id = :databaseUserId");
            hql.AppendLine("AND cu.HasChatDeleted = false");
            hql.AppendLine("AND cu.Chat.IsSystemChat = true");

            return nHibernateSession.CreateQuery(hql.ToString())
                .SetParameter("databaseUserId", dbUser.Id)
                .List<Chat>().FirstOrDefault();
        }

        /// <summary>
        /// Finds a system chat linked to the project group through ChatProjectGroup. Deleted flags
        /// do not apply, since groups have no ChatUser rows.
        /// </summary>
        private static Chat GetProjectGroupSystemChat(ISession nHibernateSession, ProjectGroup projectGroup)
        {
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cpg.Chat");
            hql.AppendLine("FROM ChatProjectGroup cpg");
            hql.AppendLine("WHERE cpg.ProjectGroup.Id = :projectGroupId");
            hql.AppendLine("AND cpg.Chat.IsSystemChat = true");

            return nHibernateSession.CreateQuery(hql.ToString())
                .SetParameter("projectGroupId", projectGroup.Id)
                .List<Chat>().FirstOrDefault();
        }

        /// <summary>
        /// Creates and saves a new system chat with a single ChatUser. A null dbUser falls back to
        /// the session's current user.
        /// </summary>
        public static Chat CreateDatabaseUserSystemChat(RiaSession session, DatabaseUser dbUser)
        {
            Chat systemChat = new Chat();
            systemChat.IsSystemChat = true;
            systemChat.Name = "System Chat";
            // The chat is saved before its ChatUser is created, so the ChatUser points at a
            // persisted chat.
            session.SaveOrUpdate(systemChat);

            DatabaseUser currentDatabaseUser = dbUser ?? session.GetDatabaseUser();
            CreateChatUser(session, systemChat, currentDatabaseUser);
            // Clears HasChatDeleted on every user row of the chat, so that the chat shows up in
            // GetUserChats.
            ResetChatDeletedFlags(session, systemChat);

            return systemChat;
        }

        /// <summary>
        /// Project-group variant of the system chat: it is linked through a ChatProjectGroup row
        /// instead of a ChatUser, so all group members reach it through GetGroupChats.
        /// </summary>
        public static Chat CreateProjectGroupSystemChat(RiaSession session, ProjectGroup projectGroup)
        {
            Chat systemChat = new Chat();
            systemChat.IsSystemChat = true;
            systemChat.Name = "System Chat";
            session.SaveOrUpdate(systemChat);

            CreateChatProjectGroup(session, systemChat, projectGroup);
            ResetChatDeletedFlags(session, systemChat);

            return systemChat;
        }

        /// <summary>
        /// Returns the chats linked to any project group the user belongs to, including groups
        /// reached through nested member groups.
        /// </summary>
        private static IEnumerable<Chat> GetGroupChats(ISession nHibernateSession, DatabaseUser dbUser)
        {
            var projectGroupIds = GetProjectGroupIds(nHibernateSession, dbUser);

            // Returns early because an HQL IN clause with an empty parameter list is not valid.
            if (!projectGroupIds.Any())
            {
                return new List<Chat>();
            }

            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cg.Chat");
            hql.AppendLine("FROM ChatProjectGroup cg");
            hql.AppendLine("WHERE cg.ProjectGroup.Id In (:projectGroupIds)");

            // Chats linked to several of the user's groups come back once per link;
            // GetChatsFromDatabaseUser removes the duplicates with Distinct.
            return nHibernateSession.CreateQuery(hql.ToString())
                .SetParameterList("projectGroupIds", projectGroupIds.ToList())
                .List<Chat>();
        }

        /// <summary>
        /// Native SQL with a recursive CTE, because the nesting depth of member groups is
        /// unbounded. The result holds the ids of all project groups that contain the user, either
        /// directly or through any chain of member groups.
        /// </summary>
        private static IEnumerable<long> GetProjectGroupIds(ISession nHibernateSession, DatabaseUser dbUser)
        {
            StringBuilder sql = new StringBuilder();
            // First CTE: the PROJECTUSER rows of every USER row linked to this database user.
            // "USER" is quoted because USER is a reserved word in SQL.
            sql.AppendLine(" With SelectProjectUserId As ");
            sql.AppendLine("   ( Select ID From PROJECTUSER Where \"USER\" In ");
            sql.Append("   ( Select \"USER\".ID From \"USER\" Where DatabaseUserID = :databaseUserId)");
            sql.AppendLine("   ), ");
            // Anchor part: groups that list one of those project users directly as a member.
            sql.AppendLine("    SelectProjectGroup_CTE As( ");
            sql.AppendLine("   Select PROJECTGROUP, MEMBERPROJECTGROUP From ProjectGroupMember ");
            sql.AppendFormat(" Where MEMBERPROJECTUSER In (Select ID From SelectProjectUserId) ");
            sql.AppendLine("   Union All");
            // Recursive part: a group that has an already found group as a member is added too, so
            // the walk climbs from inner groups to outer groups. Example: user in G1, G1 a member
            // of G2, G2 a member of G3 gives G1, G2 and G3.
            sql.AppendLine("   Select pgm.PROJECTGROUP, pgm.MEMBERPROJECTGROUP From ProjectGroupMember pgm");
            sql.AppendLine("	 Inner Join SelectProjectGroup_CTE cte On cte.PROJECTGROUP = pgm.MEMBERPROJECTGROUP");
            sql.AppendLine(" )");
            // Distinct, because one group can be reached along several paths.
            sql.AppendLine(" Select Distinct ProjectGroup From SelectProjectGroup_CTE ");

            // The ids are read as long values, which GetGroupChats passes straight into its IN
            // list.
            return nHibernateSession.CreateSQLQuery(sql.ToString())
                .SetParameter("databaseUserId", dbUser.Id)
                .List<long>();
        }

        /// <summary>
        /// Relays a chat message the client has already stored to the other clients through
        /// SignalR. Nothing is written to the database here.
        /// </summary>
        public ViewData SendMessage(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // the chat where the chatmessage is sent.
            var chat = contextEntity as Chat;

            if (contextEntity == null)
            {
                throw new ArgumentException("contextEntity");
            }
            else if (chat.ChatUsers.Count(cu => cu.DatabaseUser != null) <= 1 && !chat.ChatProjectGroups.Any())
            {
                // if no chat must be added here we can return null because no one is notified.
                return null;
            }

            // The message content, shared element and intended receivers come from the
            // CreateChatMessageViewData.
            var chatMessageData = inputViewDatas.FirstOrDefault(v => v is CreateChatMessageViewData) as CreateChatMessageViewData;

            if (chatMessageData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            // The ResultViewData carries the sender's SignalR connection id in StringResult.
            var connectionId = inputViewDatas.FirstOrDefault(v => v is ResultViewData) as ResultViewData;

            if (connectionId == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            var currentDbUser = session.GetDatabaseUser();
            // One SendMessageData object is reused for every send; only ReceiverId changes between
            // calls.
            var sendMessageData = new SendMessageData
            {
                AuthorId = currentDbUser.Id.ToString(),
                AuthorName = currentDbUser.FullName,
                ChatId = chat.Id.ToString(),
                Content = chatMessageData.Content,
                SharedElementId = chatMessageData.SharedElementId?.Id,
                SharedElementName = chatMessageData.SharedElementName,
                ConnectionId = connectionId.StringResult,
                ChatMessageId = chatMessageData.Id,
            };

            // The set of string ids limits who can be reached: a receiver listed in the message
            // but not a recipient of the chat is skipped.
            var chatRecipientIds = new HashSet<string>(GetRecipients(chat).Select(r => r.Id.ToString()));

            // Receivers come from the message's notification-status items, not from the chat, so
            // only users with a status row are notified.
            foreach (var receiver in chatMessageData.ReceivingUserMessageNotificationStatus.Items)
            {
                if (receiver.ReceivedByUserId != null && chatRecipientIds.Contains(receiver.ReceivedByUserId.Id))
                {
                    sendMessageData.ReceiverId = receiver.ReceivedByUserId.Id;
                    SignalRService.SendMessage(sendMessageData);
                }
            }

            // The sender is also sent the message, so the sender's other connected clients receive
            // it too.
            sendMessageData.ReceiverId = currentDbUser.Id.ToString();
            SignalRService.SendMessage(sendMessageData);

            return null;
        }

        /// <summary>
        /// Pushes "new chat" notifications. When a ChatViewData is given, only users in the dialog
        /// data who are not in that chat view data are notified. Otherwise every recipient of the
        /// context chat is notified.
        /// </summary>
        public ViewData NotifyNewChatCreated(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // the chat where the chatmessage is sent.
            var chat = contextEntity as Chat;

            if (contextEntity == null)
            {
                throw new ArgumentException("contextEntity");
            }
            // StringResult holds the connection id passed through to every notification.
            var sessionResult = inputViewDatas.FirstOrDefault(v => v is ResultViewData) as ResultViewData;

            if (sessionResult == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            var idOfCurrentUser = session.GetDatabaseUser().Id;
            // The ChatViewData stands for the chat's members before the change; the ChatDialogData
            // holds the members after it.
            var newChatViewData = inputViewDatas.FirstOrDefault(v => v is ChatViewData) as ChatViewData;

            if (newChatViewData != null)
            {
                var chatDialogViewData = inputViewDatas.FirstOrDefault(v => v is ChatDialogData) as ChatDialogData;

                var recievingUserIds = GetRecipientIds(session, chatDialogViewData);
                var newRecievingUserIds = GetRecipientIds(session, newChatViewData);

                // A user present both through the dialog and in the chat view data is not notified
                // again; ids that occur twice in the dialog list are notified twice.
                foreach (var newRecipientId in recievingUserIds)
                {
                    if (newRecievingUserIds.All(id => id != newRecipientId))
                    {
                        // The string id is parsed back to long; a value that is not numeric throws
                        // here.
                        SignalRService.NotifyNewChatCreated(long.Parse(newRecipientId), chat.Id, sessionResult.StringResult, idOfCurrentUser);
                    }
                }
            }
            else
            {
                // if a new system chat was created newChatViewData would be null.
                var recievers = GetRecipients(chat);
                // Taken when no ChatViewData was sent, for example for a new system chat.
                foreach (var receiver in recievers)
                {
                    SignalRService.NotifyNewChatCreated(receiver.Id, chat.Id, sessionResult.StringResult, idOfCurrentUser);
                }
            }

            return null;
        }

        private static List<string> GetRecipientIds(RiaSession session, ChatDialogData chat)
        {
            return GetRecipientIds(session, chat.ChatUsers?.Items, chat.ChatProjectGroups?.Items);
        }

        private static List<string> GetRecipientIds(RiaSession session, ChatViewData chat)
        {
            return GetRecipientIds(session, chat.ChatUsers?.Items, chat.ChatProjectGroups?.Items);
        }

        /// <summary>
        /// Collects string user ids from direct chat users and from all members of each project
        /// group, resolved recursively. Duplicates are kept, so callers that need a set apply
        /// Distinct.
        /// </summary>
        private static List<string> GetRecipientIds(RiaSession session, List<ChatUserViewData> chatUsers, List<ChatProjectGroupViewData> chatProjectGroups)
        {
            List<string> recievingUserIds = new List<string>();

            // Items without a DatabaseUserId are skipped.
            if (chatUsers != null)
            {
                recievingUserIds.AddRange(chatUsers
                    .Where(cu => cu.DatabaseUserId != null)
                    .Select(cu => cu.DatabaseUserId.Id));
            }

            if (chatProjectGroups != null)
            {
                foreach (var chatProjectGroup in chatProjectGroups)
                {
                    if (chatProjectGroup.ProjectGroupId != null)
                    {
                        // The group is loaded through the session so that its members can be
                        // expanded.
                        var projectGroup = session.QueryEntity<ProjectGroup>(chatProjectGroup.ProjectGroupId);
                        recievingUserIds.AddRange(GetAllProjectGroupMemberUsers(projectGroup).Select(dbu => dbu.Id.ToString()));
                    }
                }
            }

            return recievingUserIds;
        }

        /// <summary>
        /// Every user reached by the chat: direct ChatUser users plus members of linked project
        /// groups, resolved recursively. Nulls are dropped and each user appears once, with direct
        /// users first.
        /// </summary>
        public static List<DatabaseUser> GetRecipients(Chat chat)
        {
            var recipientsU = chat.ChatUsers
                .Where(cu => cu.DatabaseUser != null)
                .Select(cu => cu.DatabaseUser)
                .ToList();

            // The group members are evaluated lazily and then appended by AddRange.
            var recipientsPG = chat.ChatProjectGroups
                .SelectMany(cpg => GetRecipients(cpg));

            recipientsU.AddRange(recipientsPG);

            // Distinct uses the entities' equality, so a user who is both a direct member and a
            // group member appears once.
            return recipientsU.Where(r => r != null).Distinct().ToList();
        }

        /// <summary>
        /// A ChatProjectGroup whose group is gone gives no users instead of throwing.
        /// </summary>
        public static IEnumerable<DatabaseUser> GetRecipients(ChatProjectGroup chatProjectGroup)
        {

            if (chatProjectGroup.ProjectGroup == null)
            {
                return new List<DatabaseUser>();
            }
            else
            {
                return GetAllProjectGroupMemberUsers(chatProjectGroup.ProjectGroup);
            }
        }

        /// <summary>
        /// Only reports the endpoint flag; no other state is read.
        /// </summary>
        public ViewData QueryAreCollaborationFeaturesDisabled(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return new ResultViewData
            {
                BooleanResult = CurrentEndpoint.AreCollaborationFeaturesDisabled
            };
        }

        /// <summary>
        /// Does nothing on purpose; invites are sent by CreateVideoConference on the server side.
        /// </summary>
        public ViewData SendVideoConferenceInvite(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // this is now handled at serversite, because we need the permission to send notifications also to clients which are not in our connection list,
            // so our client connection can't send the notification
            return null;
        }

        /// <summary>
        /// Creates and saves a plain chat for a conference dialog, linking each selected project
        /// group and user. The caller is not added unless selected, and IsGroupChat stays unset.
        /// </summary>
        public ViewData CreateVideoConferenceChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input is checked, so the ConferenceDialogData must come first in the
            // list.
            var conferenceDialogData = inputViewDatas.FirstOrDefault() as ConferenceDialogData;
            if (conferenceDialogData == null)
            {
                throw new Exception("inputViewData must be of type ConferenceDialogData");
            }

            var chat = new Chat();
            chat.Name = conferenceDialogData.Name;
            // Saved before the links are created, so ChatProjectGroup and ChatUser rows refer to a
            // persisted chat.
            session.SaveOrUpdate(chat);

            // Items with a null EntityId are skipped in both loops.
            if (conferenceDialogData.ProjectGroups != null)
            {
                // create new project group chats
                foreach (var projectGroupData in conferenceDialogData.ProjectGroups.Items)
                {
                    if (projectGroupData.EntityId != null)
                    {
                        var projectGroup = session.QueryEntity<ProjectGroup>(projectGroupData.EntityId);
                        CreateChatProjectGroup(session, chat, projectGroup);
                    }
                }
            }

            if (conferenceDialogData.DatabaseUsers != null)
            {
                // create new chat earlier conversations
                foreach (var databaseUserData in conferenceDialogData.DatabaseUsers.Items)
                {
                    if (databaseUserData.EntityId != null)
                    {
                        var databaseUser = session.QueryEntity<DatabaseUser>(databaseUserData.EntityId);
                        CreateChatUser(session, chat, databaseUser);
                    }
                }
            }

            // Returns the view data of the new chat for the client to open.
            return session.QueryViewData<ChatViewData>(chat);
        }

        /// <summary>
        /// Looks up an existing direct chat between the context user and the user named in the
        /// first input; returns null when there is no user id, the user is unknown, or no such chat
        /// exists.
        /// </summary>
        public ViewData QueryChatWithDatabaseUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity, not the session user, is treated as the current side of the
            // chat.
            var currentDatabaseUser = contextEntity as DatabaseUser;
            if (contextEntity == null)
            {
                throw new ArgumentException("contextEntity");
            }

            // Only the first input is read, so it must be the ChatUserViewData.
            var chatUserData = inputViewDatas.FirstOrDefault() as ChatUserViewData;
            if (chatUserData == null)
            {
                throw new Exception("inputViewData must be of type ChatUserViewData");
            }

            if (chatUserData.DatabaseUserId == null)
            {
                return null;
            }

            var dbUserToChatWith = session.QueryEntity<DatabaseUser>(chatUserData.DatabaseUserId);
            if (dbUserToChatWith == null)
            {
                return null;
            }

            var chat = GetExistingChatWithDatabaseUser(session, currentDatabaseUser, dbUserToChatWith);
            if (chat == null)
            {
                return null;
            }

            return session.QueryViewData<ChatViewData>(chat);
        }

        /// <summary>
        /// A direct chat is taken to be an unnamed chat containing both users. The query fetches
        /// every unnamed chat of the current user; the other user is then matched in memory.
        /// </summary>
        private Chat GetExistingChatWithDatabaseUser(RiaSession session, DatabaseUser currentDatabaseUser, DatabaseUser dbUserToChatWithId)
        {
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cu.Chat");
            hql.AppendLine("FROM ChatUser cu");
            hql.AppendLine("WHERE cu.DatabaseUser.Id = :databaseUserId");
            hql.AppendLine("AND cu.Chat.Name is NULL");

            // FirstOrDefault returns the first matching chat when several unnamed chats contain
            // both users.
            return session.GetNHibernateSession().CreateQuery(hql.ToString())
                .SetParameter("databaseUserId", currentDatabaseUser.Id)
                .List<Chat>()
                .FirstOrDefault(c => c.ChatUsers.Any(cu => cu.DatabaseUser?.Id == dbUserToChatWithId.Id));
        }

        /// <summary>
        /// Marks the given notification status rows as received only.
        /// </summary>
        public ViewData SetNotificationStatusToWasReceived(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UpdateNotificationStatus(session, inputViewDatas, true, false);

            return null;
        }

        /// <summary>
        /// Marks the rows as read and also as received, since a read message must have arrived.
        /// </summary>
        public ViewData SetNotificationStatusToWasRead(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UpdateNotificationStatus(session, inputViewDatas, true, true);

            return null;
        }

        /// <summary>
        /// Loads each ReceivingUserMessageNotificationStatus by its parsed numeric id. Rows that
        /// are missing are skipped, and a row is saved only when at least one flag actually changes
        /// from false to true. Flags are never set back to false.
        /// </summary>
        private void UpdateNotificationStatus(RiaSession session, IEnumerable<ViewData> inputViewDatas, bool setWasReceived, bool setWasRead)
        {
            foreach (var chatMessageViewData in inputViewDatas.OfType<ReceivingUserMessageNotificationStatusViewData>())
            {
                // EntityId.Id must be a numeric string; long.Parse throws otherwise.
                ReceivingUserMessageNotificationStatus notificationStatus = session.QueryEntity<ReceivingUserMessageNotificationStatus>(long.Parse(chatMessageViewData.EntityId.Id));
                if (notificationStatus != null)
                {
                    bool modified = false;
                    if (setWasReceived && !notificationStatus.WasReceived)
                    {
                        notificationStatus.WasReceived = true;
                        modified = true;
                    }
                    if (setWasRead && !notificationStatus.WasRead)
                    {
                        notificationStatus.WasRead = true;
                        modified = true;
                    }
                    if (modified)
                    {
                        session.SaveOrUpdate(notificationStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Applies edited chat dialog data to an existing chat, then handles the effects of the
        /// membership changes: new recipients are notified after commit, running conferences are
        /// updated, shared history may be removed, and system messages describe each change.
        /// </summary>
        public ViewData UpdateChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            // StringResult carries the connection id; BooleanResult asks for the running video
            // conference to be updated.
            var resultData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (resultData == null)
            {
                throw new ArgumentException("inputViewData is not set");
            }

            var dialogData = inputViewDatas.OfType<ChatDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new ArgumentException("dialogData is not set");
            }

            string connectionId = resultData.StringResult;
            DatabaseUser creatingDatabaseUser = session.GetDatabaseUser();

            // The recipients, users and groups are captured before UpdateViewData changes the
            // chat; the differences below depend on this order.
            List<DatabaseUser> prevRecievers = GetRecipients(chat);

            List<DatabaseUser> prevUsers = chat.ChatUsers.Where(cu => cu.DatabaseUser != null)
                .Select(cu => cu.DatabaseUser)
                .ToList();
            List<ProjectGroup> prevGroups = chat.ChatProjectGroups.Where(cg => cg.ProjectGroup != null)
                .Select(cg => cg.ProjectGroup)
                .ToList();

            // Changes the chat's users and groups in place to match the dialog data.
            ViewDataServiceFactory.UpdateViewData(session, chat, dialogData);

            List<DatabaseUser> newRecievers = GetRecipients(chat);
            foreach (var newRecipient in newRecievers)
            {
                // Only users who were not recipients before count as new.
                if (!prevRecievers.Contains(newRecipient))
                {
                    var chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == newRecipient);
                    if (chatUser != null)
                    {
                        // A newly added direct user's cleared date is set to now, so
                        // QueryOlderChatMessages and QueryOldestUnreadMessage hide the earlier
                        // history from that user.
                        chatUser.ChatClearedDate = DateTime.UtcNow;
                    }

                    // The notification is queued until the transaction commits, so the new member
                    // is told only about a chat that has been saved.
                    session.AfterTransactionCommitEvent += delegate (RiaSession sender, EventArgs e)
                    {
                        SignalRService.NotifyNewChatCreated(newRecipient.Id, chat.Id, connectionId, creatingDatabaseUser.Id);
                    };
                }
            }

            // Sends the full new recipient list, not just the added users, so the conference
            // server receives the complete set.
            if (newRecievers.Any() && resultData.BooleanResult)
            {
                VideoConferenceWebSocketClient.UpdateVideoConference(
                    chat.Id.ToString(),
                    newRecievers.Select(r => r.Id.ToString()).ToArray());
            }

            // History can be deleted only for chats without groups; DeleteMessagesByClearedDate
            // checks this too.
            if (!chat.ChatProjectGroups.Any())
            {
                DeleteMessagesByClearedDate(session, chat);
            }

            // send notification that the chat has been updated
            var chatMessages = SendChatUpdatedNotifications(session, chat, connectionId, prevUsers, prevGroups);
            // The chat view data returned carries only the new system messages, flagged as a
            // subset.
            ChatViewData chatData = ViewDataServiceFactory.QueryViewData<ChatViewData>(session, chat);
            chatData.ChatMessages = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, chatMessages);
            chatData.ChatMessages.IsSubset = true;

            return chatData;
        }

        /// <summary>
        /// Compares the membership before and after the edit and posts one system message per
        /// removed user, added user, removed group and added group, in that order. The messages are
        /// returned for the response.
        /// </summary>
        private List<ChatMessage> SendChatUpdatedNotifications(RiaSession session, Chat chat, string connectionId, List<DatabaseUser> prevUsers, List<ProjectGroup> prevGroups)
        {
            List<DatabaseUser> newUsers = chat.ChatUsers.Where(cu => cu.DatabaseUser != null)
                .Select(cu => cu.DatabaseUser)
                .ToList();
            List<ProjectGroup> newGroups = chat.ChatProjectGroups.Where(cg => cg.ProjectGroup != null)
                .Select(cg => cg.ProjectGroup)
                .ToList();

            List<ChatMessage> chatMessages = new List<ChatMessage>();

            // List.Contains relies on entity equality, the same as GetRecipients.
            foreach (var prevUser in prevUsers.Where(u => !newUsers.Contains(u)))
            {
                var chatMessage = SendInternalChatNotificationMessage(session, chat, connectionId, "NotificationMessage_UserRemovedFromChat", prevUser.FullName);
                chatMessages.Add(chatMessage);
            }

            foreach (var newUser in newUsers.Where(u => !prevUsers.Contains(u)))
            {
                var chatMessage = SendInternalChatNotificationMessage(session, chat, connectionId, "NotificationMessage_UserAddedToChat", newUser.FullName);
                chatMessages.Add(chatMessage);
            }

            foreach (var prevGroup in prevGroups.Where(pg => !newGroups.Contains(pg)))
            {
                var chatMessage = SendInternalChatNotificationMessage(session, chat, connectionId, "NotificationMessage_GroupRemovedFromChat", prevGroup.Name);
                chatMessages.Add(chatMessage);
            }

            foreach (var newGroup in newGroups.Where(pg => !prevGroups.Contains(pg)))
            {
                var chatMessage = SendInternalChatNotificationMessage(session, chat, connectionId, "NotificationMessage_GroupAddedToChat", newGroup.Name);
                chatMessages.Add(chatMessage);
            }

            return chatMessages;
        }

        public ViewData CreateChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return CreateGroupChat(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Creates and saves a ChatUser that links the user to the chat. The user's full name and
        /// initials are copied, so the row keeps them even if the user changes later.
        /// </summary>
        private static ChatUser CreateChatUser(RiaSession session, Chat chat, DatabaseUser databaseUser)
        {
            var chatUser = new ChatUser();
            chatUser.Chat = chat;
            chatUser.DatabaseUser = databaseUser;
            chatUser.DatabaseUserFullName = databaseUser.FullName;
            chatUser.DatabaseUserInitials = databaseUser.Initials;
            session.SaveOrUpdate(chatUser);
            return chatUser;
        }

        /// <summary>
        /// Creates and saves the link between the chat and the project group, copying the group's
        /// name.
        /// </summary>
        private static ChatProjectGroup CreateChatProjectGroup(RiaSession session, Chat chat, ProjectGroup projectGroup)
        {
            var chatProjectGroup = new ChatProjectGroup();
            chatProjectGroup.Chat = chat;
            chatProjectGroup.ProjectGroup = projectGroup;
            chatProjectGroup.ProjectGroupName = projectGroup.Name;
            session.SaveOrUpdate(chatProjectGroup);
            return chatProjectGroup;
        }

        /// <summary>
        /// Lets the current user leave or hide a chat. In a group chat the user's row is removed,
        /// or the whole chat when the user is its only member. In a direct chat the row is flagged
        /// deleted and cleared, and the chat is removed once every member has deleted it.
        /// </summary>
        public ViewData RemoveCurrentUserFromChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var connectionIdData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (connectionIdData == null)
            {
                throw new ArgumentException("connectionId is not set");
            }

            var currentDatabaseUser = session.GetDatabaseUser();
            // Recipients include group members, so a user who sees the chat only through a group
            // passes this check but fails the next one.
            var receivers = GetRecipients(chat);
            if (!receivers.Contains(currentDatabaseUser))
            {
                // user does not see the chat and restarts the app.
                // messengerservice does not contain this chat and tries to remove it.
                // -> do nothing
                return null;
            }

            var currentChatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == currentDatabaseUser);

            // The _MESSAGE_| prefix marks a localization key for the client; leaving is impossible
            // when membership comes only from a project group.
            if (currentChatUser == null)
            {
                throw new Exception("_MESSAGE_|Messenger_Error_CantDeleteChat_AssignedByGroup");
            }

            if (chat.IsGroupChat)
            {
                // Example: a group chat with only the leaving user and no project groups is
                // removed entirely.
                if (chat.ChatUsers.Count == 1 && chat.ChatProjectGroups.Count == 0)
                {
                    // no receivers, no messages -> delete the chat
                    chat.Remove();
                }
                else
                {
                    // The remaining members get a system message naming the user who left.
                    currentChatUser.Remove();
                    SendInternalChatNotificationMessage(session, chat, connectionIdData.StringResult, "NotificationMessage_UserLeavedChat", currentDatabaseUser.FullName);
                }
            }
            else
            {
                // Setting the cleared date before deleting lets DeleteMessagesByClearedDate remove
                // the messages that all members have cleared.
                currentChatUser.ChatClearedDate = DateTime.UtcNow;
                currentChatUser.HasChatDeleted = true;
                DeleteMessagesByClearedDate(session, chat);
                
                // The chat is removed only once every ChatUser has deleted it and no project group
                // is linked.
                if (chat.ChatUsers.All(cu => cu.HasChatDeleted) && chat.ChatProjectGroups.Count == 0)
                {
                    chat.Remove();
                }
                else
                {
                    session.SaveOrUpdate(currentChatUser);
                }
            }

            return null;
        }

        /// <summary>
        /// Stores a new chat message and queues the notifications. The context is either a Chat to
        /// post into, or a DatabaseUser, in which case the direct chat with that user is found or
        /// created first.
        /// </summary>
        public ViewData SendChatMessage(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // the databaseUser where the chatmessage is sent.
            var databaseUser = contextEntity as DatabaseUser;
            // the chat where the chatmessage is sent.
            var chat = contextEntity as Chat;

            if (databaseUser == null && chat == null)
            {
                throw new Exception("contextEntity must be of type Chat or DatabaseUser");
            }

            var resultData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            // A connection id is required unless the target is a system chat; system messages from
            // SendMessageInSystemChat come without one.
            if (resultData == null && (chat == null || !chat.IsSystemChat))
            {
                throw new ArgumentException("connectionId is not set");
            }

            var chatMessageData = inputViewDatas.OfType<CreateChatMessageViewData>().FirstOrDefault();
            if (chatMessageData == null)
            {
                throw new ArgumentException("chatMessageData is not set");
            }

            var currentDatabaseUser = session.GetDatabaseUser();
            // The flag is true when the context was a Chat; it only chooses which view data is
            // returned at the end.
            bool newChat;
            if (databaseUser == null)
            {
                newChat = true;
            }
            else
            {
                newChat = false;
                // Finds or creates the direct chat and clears the current user's deleted flag on
                // it.
                chat = GetOrCreateChatWithOtherUser(session, currentDatabaseUser, databaseUser);
            }

            // Posting revives the chat for every member who had deleted it, so it appears again in
            // their chat lists.
            ResetChatDeletedFlags(session, chat);

            var chatMessage = new ChatMessage();
            chat.AddItemToChatMessages(chatMessage);

            chatMessage.Content = chatMessageData.Content;
            // UTC time is stored; the cleared dates it is compared against are UTC as well.
            chatMessage.SendDate = DateTime.UtcNow;
            chatMessage.SendByUser = currentDatabaseUser;
            chatMessage.SendByUserFullName = currentDatabaseUser.FullName;
            // A shared element id that no longer resolves leaves the message without the element
            // link and name.
            if (chatMessageData.SharedElementId != null)
            {
                IElement sharedElement = session.QueryEntity<IElement>(chatMessageData.SharedElementId);
                if (sharedElement != null)
                {
                    chatMessage.SharedElement = sharedElement;
                    chatMessage.SharedElementName = sharedElement.Name;
                }

                // System chats also copy the element's states, stereotype, owner and UUID as text,
                // plus the reason. Here SharedElementName from the view data replaces the name
                // read from the entity.
                if (chat != null && chat.IsSystemChat)
                {
                    chatMessage.SharedElementCurrentStateName = chatMessageData.SharedElementCurrentStateName;
                    chatMessage.SharedElementTargetStateName = chatMessageData.SharedElementTargetStateName;
                    chatMessage.SharedElementStereoTypeName = chatMessageData.SharedElementStereoTypeName;
                    chatMessage.SharedElementOwnerName = chatMessageData.SharedElementOwnerName;
                    chatMessage.SharedElementUuid = chatMessageData.SharedElementUuid;
                    chatMessage.SharedElementName = chatMessageData.SharedElementName;

                    chatMessage.ReasonForSendingNotification = chatMessageData.ReasonForSendingNotification;
                }
            }

            // The message must be saved before CreateNewMessageNotifications adds status rows that
            // point at it.
            session.SaveOrUpdate(chatMessage);

            // For system chats without a ResultViewData an empty connection id is used.
            string connectionId = resultData == null ? "" : resultData.StringResult;
            // System chat messages are pushed right away after a flush; all others are pushed
            // after commit.
            CreateNewMessageNotifications(session, chat, connectionId, currentDatabaseUser, chatMessage, chat != null && chat.IsSystemChat);

            // When the context was a Chat, the single message view data is returned; otherwise the
            // whole chat is returned so the client learns the new or found chat.
            if (newChat)
            {
                return ViewDataServiceFactory.QueryViewData<ChatMessageViewData>(session, chatMessage);
            }
            else
            {
                return ViewDataServiceFactory.QueryViewData<ChatViewData>(session, chat);
            }
        }

        /// <summary>
        /// Adds one status row per chat recipient to the message and collects the user ids to push
        /// to. The pushes happen after a flush when sendImmediatly is set, otherwise after the
        /// transaction commits.
        /// </summary>
        private void CreateNewMessageNotifications(RiaSession session, Chat chat, string connectionId, DatabaseUser creatingDatabaseUser, ChatMessage chatMessage, bool sendImmediatly)
        {
            // The creator is added first and always gets the push, even when not a recipient, for
            // example when posting into a project-group system chat the creator is not a member
            // of.
            HashSet<long> receivingUserIds = new HashSet<long>();
            if (creatingDatabaseUser != null)
            {
                receivingUserIds.Add(creatingDatabaseUser.Id);
            }

            foreach (var receiver in GetRecipients(chat))
            {
                ReceivingUserMessageNotificationStatus chatMessageNotification = new ReceivingUserMessageNotificationStatus();
                chatMessage.AddItemToReceivingUserMessageNotificationStatus(chatMessageNotification);

                // The creator's own row starts as received and read, so QueryOldestUnreadMessage
                // never finds the creator's own messages.
                if (receiver == creatingDatabaseUser)
                {
                    chatMessageNotification.WasReceived = true;
                    chatMessageNotification.WasRead = true;
                }

                chatMessageNotification.ReceivedByUser = receiver;
                session.SaveOrUpdate(chatMessageNotification);

                // The HashSet keeps each id once, so the creator who is also a recipient is pushed
                // once.
                receivingUserIds.Add(receiver.Id);
            }

            SendMessageData messageData = CreateSendMessageNotificationData(chatMessage, connectionId);

            if (sendImmediatly)
            {
                // Flushing first writes the message, so it has its database id for ChatMessageId
                // and exists in the database before clients are told.
                session.Flush();
                NotifyChatMessageCreated(messageData, receivingUserIds);
            }
            else
            {
                // The closure captures messageData and the id set, so the push runs after commit
                // with the data built here.
                session.AfterTransactionCommitEvent += delegate (RiaSession sender, EventArgs e)
                {
                    NotifyChatMessageCreated(messageData, receivingUserIds);
                };
            }
        }

        /// <summary>
        /// Clears HasChatDeleted for every user of the chat and saves only the rows that changed,
        /// so the chat appears in GetUserChats again for everyone.
        /// </summary>
        private static void ResetChatDeletedFlags(RiaSession session, Chat chat)
        {
            foreach (var chatUser in chat.ChatUsers)
            {
                if (chatUser.DatabaseUser != null && chatUser.HasChatDeleted)
                {
                    // group chats have no chat users, so we can ignore them.
                    chatUser.HasChatDeleted = false;
                    session.SaveOrUpdate(chatUser);
                }
            }
        }

        /// <summary>
        /// Finds the unnamed direct chat between the two users, or creates a new unnamed one with
        /// both as ChatUsers. When found, only the current user's deleted flag is cleared.
        /// </summary>
        private Chat GetOrCreateChatWithOtherUser(RiaSession session, DatabaseUser currentDatabaseUser, DatabaseUser otherDatabaseUser)
        {
            var chat = GetExistingChatWithDatabaseUser(session, currentDatabaseUser, otherDatabaseUser);
            if (chat == null)
            {
                // A direct chat is left without a name, because GetExistingChatWithDatabaseUser
                // looks for unnamed chats.
                chat = new Chat();
                session.SaveOrUpdate(chat);

                CreateChatUser(session, chat, currentDatabaseUser);
                CreateChatUser(session, chat, otherDatabaseUser);
            }
            else
            {
                var chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == currentDatabaseUser);
                if (chatUser != null && chatUser.HasChatDeleted)
                {
                    chatUser.HasChatDeleted = false;
                    session.SaveOrUpdate(chatUser);
                }
            }

            return chat;
        }

        /// <summary>
        /// Builds the SignalR payload for a stored message. Messages without a sender get no author
        /// id and an empty author name.
        /// </summary>
        private SendMessageData CreateSendMessageNotificationData(ChatMessage chatMessage, string connectionId)
        {
            return new SendMessageData
            {
                AuthorId = chatMessage.SendByUser != null ? chatMessage.SendByUser.Id.ToString() : null,
                AuthorName = chatMessage.SendByUser != null ? chatMessage.SendByUser.FullName : string.Empty,
                ChatId = chatMessage.Chat.Id.ToString(),
                Content = chatMessage.Content,
                SharedElementId = chatMessage.SharedElement?.Id.ToString(),
                SharedElementName = chatMessage.SharedElementName,
                ConnectionId = connectionId,
                ChatMessageId = chatMessage.Id.ToString(),
                IsSystemMessage = chatMessage.SendByUser == null && string.IsNullOrWhiteSpace(chatMessage.SendByUserFullName)
            };
        }

        /// <summary>
        /// The same object is sent once per id with only ReceiverId changed between sends, so after
        /// the loop it holds the last receiver's id.
        /// </summary>
        private void NotifyChatMessageCreated(SendMessageData messageData, IEnumerable<long> receivingUserIds)
        {
            foreach (var receivingUserId in receivingUserIds)
            {
                messageData.ReceiverId = receivingUserId.ToString();
                SignalRService.SendMessage(messageData);
            }
        }

        /// <summary>
        /// Overload without a shared element.
        /// </summary>
        private ChatMessage SendInternalChatNotificationMessage(RiaSession session, Chat chat, string connectionId, string messageLocalizationKey, string localizationParameter)
        {
            return SendInternalChatNotificationMessage(session, chat, connectionId, messageLocalizationKey, localizationParameter, null);
        }

        /// <summary>
        /// Stores a system message whose content has the form "_MESSAGE_|key|parameter", for
        /// example "_MESSAGE_|NotificationMessage_UserAddedToChat|Jane Doe", which the client
        /// resolves through localization. Notifications go out after commit.
        /// </summary>
        private ChatMessage SendInternalChatNotificationMessage(RiaSession session, Chat chat, string connectionId, string messageLocalizationKey, string localizationParameter, IElement sharedElement)
        {
            var chatMessage = new ChatMessage();
            chat.AddItemToChatMessages(chatMessage);
            chatMessage.Content = $"_MESSAGE_|{messageLocalizationKey}|{localizationParameter}";
            chatMessage.SendDate = DateTime.UtcNow;
            // A null sender with an empty sender name is what IsSystemMessage and the loop in
            // LoadInitalMessagesForChat use to recognise a system message.
            chatMessage.SendByUser = null;
            chatMessage.SendByUserFullName = String.Empty;
            if (sharedElement != null)
            {
                chatMessage.SharedElement = sharedElement;
            }
            session.SaveOrUpdate(chatMessage);

            // The current user is passed as creator, so that user's status row starts as read and
            // that user also receives the push.
            CreateNewMessageNotifications(session, chat, connectionId, session.GetDatabaseUser(), chatMessage, false);
            
            return chatMessage;
        }

        /// <summary>
        /// Starts a conference either for an existing chat given as context or for a chat still
        /// being created, described by a CreateChatViewData among the inputs; with neither it
        /// throws.
        /// </summary>
        public ViewData StartVideoConferenceForChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat != null)
            {
                return CreateVideoConferenceForChat(session, chat);
            }

            var chatViewData = inputViewDatas.FirstOrDefault(v => v is CreateChatViewData) as CreateChatViewData;
            if (chatViewData != null)
            {
                return CreateVideoConferenceForCreateChatViewData(session, chatViewData);
            }

            throw new Exception("contextEntity must be of type Chat or inputViewData must be of type CreateChatViewData");
        }

        /// <summary>
        /// Invites all recipients of the chat, including group members, after posting a system
        /// message that the conference started, so that the chat history shows the call.
        /// </summary>
        private ConferenceViewData CreateVideoConferenceForChat(RiaSession session, Chat chat)
        {
            List<DatabaseUser> databaseUsers = GetRecipients(chat);
            DatabaseUser currentDbUser = session.GetDatabaseUser();

            // to make it sense to see chats with conferences we informe chat that conference started.
            SendInternalChatNotificationMessage(session, chat, string.Empty, "NotificationMessage_UserStartedConference", currentDbUser.FullName);

            // The chat's name is passed on, so nameless direct chats fall back to the name rules
            // of CreateVideoConference.
            return CreateVideoConference(session, databaseUsers, chat.Name, chat.Id.ToString());
        }

        /// <summary>
        /// Same participant resolution as QueryConference, but read from the chat users and project
        /// groups of a chat that is not yet saved.
        /// </summary>
        private ConferenceViewData CreateVideoConferenceForCreateChatViewData(RiaSession session, CreateChatViewData chatViewData)
        {
            var conferenceIds = new List<DatabaseUser>();
            if (chatViewData.ChatUsers != null && chatViewData.ChatUsers.Items != null)
            {
                var selectedDatabaseUserIds = chatViewData.ChatUsers.Items
                    .Where(cu => cu.DatabaseUserId != null)
                    .Select(cu => cu.DatabaseUserId);
                conferenceIds.AddRange(ViewDataServiceFactory.QueryEntityCollection<DatabaseUser>(session, selectedDatabaseUserIds));
            }
            if (chatViewData.ChatProjectGroups != null && chatViewData.ChatProjectGroups.Items != null)
            {
                var selectedProjectGroupIds = chatViewData.ChatProjectGroups.Items
                    .Select(i => i.ProjectGroupId)
                    .Where(i => i != null);
                foreach (var projectGroupId in selectedProjectGroupIds)
                {
                    var projectGroup = session.QueryEntity(projectGroupId) as ProjectGroup;
                    if (projectGroup != null)
                    {
                        conferenceIds.AddRange(GetAllProjectGroupMemberUsers(projectGroup));
                    }
                }
            }
            
            // The chat view data's Id becomes the chat id in the invites, even though the chat may
            // not be saved yet.
            return CreateVideoConference(session, conferenceIds, chatViewData.Name, chatViewData.Id);
        }

        /// <summary>
        /// Opens, or creates, the direct chat with the context user and returns its view data.
        /// </summary>
        public ViewData CreateUserChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var userToChatWith = contextEntity as DatabaseUser;
            if (userToChatWith == null)
            {
                throw new ArgumentException("contexEntity is not of type DatabaseUser");
            }

            var connectionId = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (connectionId == null)
            {
                throw new ArgumentException("connectionId is not set");
            }

            var currentDatabaseUser = session.GetDatabaseUser();

            var chat = GetOrCreateChatWithOtherUser(session, currentDatabaseUser, userToChatWith);
            // Clears the deleted flag for the other user as well, so the chat appears again for
            // both sides.
            ResetChatDeletedFlags(session, chat);
            return session.QueryViewData<ChatViewData>(chat);
        }

        /// <summary>
        /// Creates a group chat from dialog data through InsertViewData, makes sure the creator is
        /// a member, and schedules a "new chat" push after commit for every other recipient. When
        /// the dialog came from an element, a system message referring to that element is posted.
        /// </summary>
        public ViewData CreateGroupChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var connectionId = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (connectionId == null)
            {
                throw new ArgumentException("connectionId is not set");
            }

            var dialogData = inputViewDatas.OfType<ChatDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new ArgumentException("dialogData is not set");
            }

            DatabaseUser creatingDatabaseUser = session.GetDatabaseUser();
            // InsertViewData returns the new chat's id, and the entity is reloaded to change it
            // further.
            var chatId = ViewDataServiceFactory.InsertViewData(session, dialogData);
            Chat chat = EntityService.QueryEntity<Chat>(session, chatId);
            chat.IsGroupChat = true;

            // The creator is added only if the dialog did not already include them, so no
            // duplicate ChatUser is created.
            if (chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == creatingDatabaseUser) == null)
            {
                CreateChatUser(session, chat, creatingDatabaseUser);
            }

            // Recipients are computed after the creator was added; the creator is skipped by
            // reference comparison.
            foreach (var newRecipient in GetRecipients(chat))
            {
                if (newRecipient != creatingDatabaseUser)
                {
                    session.AfterTransactionCommitEvent += delegate (RiaSession sender, EventArgs e)
                    {
                        SignalRService.NotifyNewChatCreated(newRecipient.Id, chat.Id, connectionId.StringResult, creatingDatabaseUser.Id);
                    };
                }
            }

            // if the chat derives from an element (Todo, Notebook, etc)
            if (dialogData.CreatedFromElement != null && dialogData.CreatedFromElement.EntityId != null)
            {
                // The parameter itself contains a "|", so the stored content is
                // "_MESSAGE_|NotificationMessage_ChatForElementCreated|creator|element", with four
                // parts.
                var chatMessageContentCreatedFromElement = session.GetDatabaseUser().FullName + "|" + dialogData.CreatedFromElement.Name;
                var elementForDiscussion = EntityService.QueryEntity(session, dialogData.CreatedFromElement.EntityId);
                // The element is also attached as the message's shared element.
                SendInternalChatNotificationMessage(session, chat, connectionId.StringResult, "NotificationMessage_ChatForElementCreated", chatMessageContentCreatedFromElement, elementForDiscussion.CastToIElement());
            }

            ChatViewData chatData = ViewDataServiceFactory.QueryViewData<ChatViewData>(session, chat);

            // Marks the message collection as complete, so the client has the whole history of the
            // new chat.
            chatData.ChatMessages.IsSubset = false;

            return chatData;
        }

        /// <summary>
        /// Asks the conference server for the running conferences of the context user and passes
        /// the caller's connection id; nothing is returned.
        /// </summary>
        public ViewData QueryRunningConferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var currentDatabaseUser = contextEntity as DatabaseUser;
            if (contextEntity as DatabaseUser == null)
            {
                throw new Exception("contextEntity must be of type DatabaseUser");
            }

            var sessionResult = inputViewDatas.FirstOrDefault(v => v is ResultViewData) as ResultViewData;
            if (sessionResult == null)
            {
                throw new Exception("inputViewData must be of type ResultViewData");
            }

            VideoConferenceWebSocketClient.GetRunningConferences(currentDatabaseUser.Id.ToString(), sessionResult.StringResult);
            
            return null;
        }

        /// <summary>
        /// Builds the data needed to join a running conference of the context chat. The conference
        /// id arrives in StringResult; nothing is created or sent.
        /// </summary>
        public ViewData JoinExistingVideoConference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var sessionResult = inputViewDatas.FirstOrDefault(v => v is ResultViewData) as ResultViewData;
            if (sessionResult == null)
            {
                throw new Exception("inputViewData must be of type ResultViewData");
            }

            var currentDbUser = session.GetDatabaseUser();
            var conferenceViewData = new ConferenceViewData();
            conferenceViewData.ConferenceId = sessionResult.StringResult;
            // The same "url:port/" form as in CreateVideoConference.
            conferenceViewData.ServerEndpoint = CurrentEndpoint.WebRTCServerUrl + ":" + CurrentEndpoint.WebRTCServerPort.ToString() + "/";
            conferenceViewData.ChatId = chat.Id.ToString();
            if (string.IsNullOrEmpty(chat.Name))
            {
                var firstChatUser = chat.ChatUsers.FirstOrDefault(i => i.DatabaseUser?.Id != currentDbUser.Id);
                // For a nameless chat the stored full name of the first other ChatUser is shown;
                // with no other user the name is empty.
                conferenceViewData.Name = firstChatUser == null ? string.Empty : firstChatUser.DatabaseUserFullName;
            }
            else
            {
                conferenceViewData.Name = chat.Name;
            }

            return conferenceViewData;
        }

        /// <summary>
        /// Registers a new conference with the conference server. Only the context user is a
        /// participant at first; the invited users are sent as DatabaseUserIds.
        /// </summary>
        public ViewData SendNewConferenceToCollaborationNodeJs(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var conferenceViewData = inputViewDatas.FirstOrDefault(v => v is ConferenceViewData) as ConferenceViewData;
            if (conferenceViewData == null)
            {
                throw new Exception("inputViewData must be of type ConferenceViewData");
            }

            var currentDbUser = contextEntity as DatabaseUser;
            if (currentDbUser == null)
            {
                throw new Exception("contextEntity must be of type DatabaseUser");
            }

            // conference users may not be loaded by ria because they can only be loaded when they are new.
            VideoConferenceDTO conference = new VideoConferenceDTO()
            {
                ChatId = conferenceViewData.ChatId,
                ConferenceId = conferenceViewData.ConferenceId,
                DatabaseUserIds = conferenceViewData.ConferenceUsers?.Items?.Select(u => u.Id).ToArray(),
                ParticipantsIds = new string[] { currentDbUser.Id.ToString() }
            };

            // Nothing is written to the database and nothing is returned.
            VideoConferenceWebSocketClient.AddConferenceToServer(conference);

            return null;
        }
        
        public ViewData QueryIsSignalRServerEnabled(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return new ResultViewData
            {
                BooleanResult = CurrentEndpoint.IsSignalRServerEnabled
            };
        }

        /// <summary>
        /// Reports whether the first other user of the chat is connected; without another ChatUser,
        /// BooleanResult is left unset.
        /// </summary>
        public ViewData QueryIsUserConnected(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            // For group chats only the first other direct member is checked; group-only members
            // are not considered.
            var otherChatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser != null && cu.DatabaseUser.Id != currentUser.Id);
            var resultData = new ResultViewData();
            if (otherChatUser != null)
            {
                resultData.BooleanResult = SignalRService.GetIsUserConnected(otherChatUser.DatabaseUser.Id.ToString());
            }

            return resultData;
        }

        /// <summary>
        /// Returns the full names of the chat's other recipients who are connected, including users
        /// reached through project groups.
        /// </summary>
        public ViewData QueryAreUsersConnected(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            // Ids are computed from the chat's view data, so project-group members are included;
            // Distinct removes users counted twice.
            var userIds = GetRecipientIds(session, session.QueryViewData<ChatViewData>(chat))
                .Distinct()
                .ToList();
            // The current user is removed before asking, so the caller never appears in the list.
            userIds.Remove(currentUser.Id.ToString());

            var resultData = new ResultViewData();
            resultData.StringListResult = new List<string>();
            var connectedUserIds = SignalRService.GetAreUsersConnected(userIds);
            if (connectedUserIds != null)
            {
                foreach (var connectedId in connectedUserIds)
                {
                    long lCId = -1;
                    
                    // Ids that do not parse as numbers are skipped; every numeric id is loaded as
                    // a user to read its full name.
                    if (long.TryParse(connectedId, out lCId))
                    {
                        DatabaseUser dbUser = EntityService.QueryEntity<DatabaseUser>(session, lCId);
                        resultData.StringListResult.Add(dbUser.FullName);
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Same as QueryIsUserConnected but asks whether the other user is in a call.
        /// </summary>
        public ViewData QueryIsUserInCall(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            var otherChatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser != null && cu.DatabaseUser.Id != currentUser.Id);
            var resultData = new ResultViewData();
            if (otherChatUser != null)
            {
                resultData.BooleanResult = SignalRService.GetIsUserInCall(otherChatUser.DatabaseUser.Id.ToString());
            }

            return resultData;
        }

        /// <summary>
        /// Same as QueryAreUsersConnected but lists the users who are in a call.
        /// </summary>
        public ViewData QueryAreUsersInCall(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            var userIds = GetRecipientIds(session, session.QueryViewData<ChatViewData>(chat))
                .Distinct()
                .ToList();
            userIds.Remove(currentUser.Id.ToString());

            var resultData = new ResultViewData();
            resultData.StringListResult = new List<string>();
            // The result of GetAreUsersInCall is enumerated without a null check.
            var inCallUserIds = SignalRService.GetAreUsersInCall(userIds);
            foreach (var inCallId in inCallUserIds)
            {
                long lCId = -1;

                if (long.TryParse(inCallId, out lCId))
                {
                    DatabaseUser dbUser = EntityService.QueryEntity<DatabaseUser>(session, lCId);
                    resultData.StringListResult.Add(dbUser.FullName);
                }
            }

            return resultData;
        }

        /// <summary>
        /// Tells the inviter's connection that the context user declined; only the user's full name
        /// and the connection id are sent.
        /// </summary>
        public ViewData SendUserHasDeclinedInvite(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // the databaseUser where the video conference was requested.
            var databaseUser = contextEntity as DatabaseUser;
            if (databaseUser == null)
            {
                throw new Exception("contextEntity must be of type DatabaseUser");
            }

            // StringResult holds the connection id of the client that sent the invite.
            var connectionIdData = inputViewDatas.FirstOrDefault(v => v is ResultViewData) as ResultViewData;
            if (connectionIdData == null)
            {
                throw new Exception("inputViewData must be of type ResultViewData");
            }

            // we only send this message because the user has declined the conference, automatic call is not implemented under chromium (for now?), so declining the conference is unnecessary for now
            SignalRService.SendClientHasDeclinedInvite(connectionIdData.StringResult, databaseUser.FullName);

            return null;
        }

        /// <summary>
        /// Sends a close-invite push for this chat to every recipient, including the current user
        /// and group members.
        /// </summary>
        public ViewData SendCloseInvites(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var userIds = GetRecipientIds(session, session.QueryViewData<ChatViewData>(chat))
                .Distinct()
                .ToList();
            SignalRService.SendCloseInvite(chat.Id.ToString(), userIds);

            return null;
        }
        /// <summary>
        /// Asks the conference server whether the context user, held in the variable named chat, is
        /// in a conference.
        /// </summary>
        public ViewData QueryIsCurrentUserInConference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as DatabaseUser;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type DatabaseUser");
            }

            return new ResultViewData
            {
                BooleanResult = VideoConferenceWebSocketClient.GetIsUserInConference(chat.Id.ToString()),
            };
        }

        /// <summary>
        /// Takes a list of user ids in StringListResult and returns that same ResultViewData
        /// holding only the ids that are not connected.
        /// </summary>
        public ViewData QueryConnectedUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var resultViewData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (resultViewData == null || resultViewData.StringListResult == null)
            {
                throw new Exception("inputViewData must be of type ResultViewData and IdList must be set");
            }

            var connectedIds = SignalRService.GetAreUsersConnected(resultViewData.StringListResult);
            if (connectedIds == null)
            {
                // When the connection service returns null, an empty list is returned.
                resultViewData.StringListResult = new List<string>();
            }
            else
            {
                foreach (var id in connectedIds)
                {
                    // List.Remove removes only the first occurrence, so an id given twice stays in
                    // the list once.
                    resultViewData.StringListResult.Remove(id);
                }
            }

            return resultViewData;
        }

        /// <summary>
        /// Clears the chat history for the current user by setting the cleared date to now; the
        /// messages are deleted only when every member has cleared them.
        /// </summary>
        public ViewData DeleteChatHistory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var currentUser = session.GetDatabaseUser();
            // Users are compared by Id here, unlike the reference comparisons used elsewhere.
            var chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser?.Id == currentUser.Id);

            if (chatUser == null)
            {
                throw new Exception("_MESSAGE_|Messenger_Error_CantDeleteChatHistory_NoChatUser");
            }

            chatUser.ChatClearedDate = DateTime.UtcNow;
        
            DeleteMessagesByClearedDate(session, chat);

            return null;
        }

        /// <summary>
        /// Deletes messages only when the chat has users, every user has a cleared date, it has
        /// messages and no project group is linked. The cutoff is the earliest cleared date, so
        /// only messages every member has cleared are removed.
        /// </summary>
        private void DeleteMessagesByClearedDate(RiaSession session, Chat chat)
        {
            if (!chat.ChatUsers.Any() || chat.ChatUsers.Any(cu => cu.ChatClearedDate == null) || !chat.ChatMessages.Any() || chat.ChatProjectGroups.Any())
            {
                return;
            }

            // Example: A cleared at 10:00 and B at 12:00 gives 10:00, so messages sent up to 10:00
            // are deleted and the 11:00 message stays for A.
            var minClearedDate = chat.ChatUsers.Min(cu => cu.ChatClearedDate);

            // delete all messages older then minClearedDate
            var messagesToDelete = chat.ChatMessages
                .Where(m => m.SendDate <= minClearedDate);

            // Each message is deleted through the session; the chat's ChatMessages collection is
            // not changed here.
            foreach (var chatMessage in messagesToDelete)
            {
                session.Delete(chatMessage);
            }
        }

        /// <summary>
        /// Expands the project group along its member groups with WithChildren, then collects the
        /// database users of every member project user in those groups, each user once. Null member
        /// groups are skipped.
        /// </summary>
        private static IEnumerable<DatabaseUser> GetAllProjectGroupMemberUsers(ProjectGroup projectGroup)
        {
            return projectGroup.WithChildren(pg => pg.ChildProjectGroupMembers
                    .Select(member => member.MemberProjectGroup)
                    .Where(cpg => cpg != null)).Distinct()
                .SelectMany(pg => pg.ChildProjectGroupMembers)
                .Where(member => member.MemberProjectUser != null)
                .Select(member => member.MemberProjectUser.User.DatabaseUser)
                .Distinct();
        }

        /// <summary>
        /// Builds an unsaved ChatDialogData for a chat about the context element, prefilled with
        /// the element's name and the chosen users and groups. Its CreatedFromElement is what
        /// CreateGroupChat reads to post its element message.
        /// </summary>
        public ViewData CreateChatForElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // CastToIElement must give an element here; a context entity that is not one ends in
            // the ArgumentException.
            var contextElement = contextEntity.CastToIElement();
            if (contextElement == null)
            {
                throw new ArgumentException("contextElement is null");
            }

            var currentDbUser = session.GetDatabaseUser();
            ChatDialogData chatData = new ChatDialogData()
            {
                Name = contextElement.Name,
                ChatProjectGroups = new ViewDataCollection<ChatProjectGroupViewData>(),
                ChatUsers = new ViewDataCollection<ChatUserViewData>(),
                CreatedFromElement = ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, contextElement)
            };

            // Inputs are grouped by Id and the first of each group is kept, so each user or group
            // appears once.
            var dbUserAndProjectGroupViewDatas = inputViewDatas.OfType<SimpleElementViewData>()
                .GroupBy(dbUserOrProjectGroup => dbUserOrProjectGroup.Id)
                .Select(group => group.First()).ToList();
            foreach (var dbUserOrProjectGroup in dbUserAndProjectGroupViewDatas)
            {
                // The entity type is matched against the full type name; the current user is left
                // out of the users, and inputs of any other type are ignored.
                if (dbUserOrProjectGroup.EntityId.EntityTypeId == typeof(DatabaseUser).FullName && dbUserOrProjectGroup.Id != currentDbUser.Id.ToString())
                {
                    var dbUser = session.QueryEntity<DatabaseUser>(dbUserOrProjectGroup.EntityId);
                    var dbUserViewData = new ChatUserViewData()
                    {
                        DatabaseUserFullName = dbUser.FullName,
                        DatabaseUserId = session.GetEntityId(dbUser),
                        StereoTypeHierarchy = nameof(DatabaseUser),
                    };
                    chatData.ChatUsers.Add(dbUserViewData);
                }
                else if (dbUserOrProjectGroup.EntityId.EntityTypeId == typeof(ProjectGroup).FullName)
                {
                    // Groups are added as they are; the current user can still be a member through
                    // them.
                    var projectGroup = session.QueryEntity<ProjectGroup>(dbUserOrProjectGroup.EntityId);
                    var projectGroupViewData = new ChatProjectGroupViewData()
                    {
                        ProjectGroupName = projectGroup.Name,
                        ProjectGroupId = session.GetEntityId(projectGroup),
                        StereoTypeHierarchy = nameof(ProjectGroup)
                    };

                    chatData.ChatProjectGroups.Add(projectGroupViewData);
                }
            }

            return chatData;
        }

        /// <summary>
        /// Does nothing on purpose; system messages are created by the private overloads of the
        /// same name.
        /// </summary>
        public ViewData SendInternalChatNotificationMessage(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // this is handled server sided, because client can only notify other clients to which it is connected to.
            return null;
        }

        /// <summary>
        /// Returns the chat with its next page of older messages. The optional ResultViewData's
        /// DateTimeResult is the upper bound; without it, the newest page is returned.
        /// </summary>
        public ViewData LoadChatMessages(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // interpret optional date parameter with maximum value
            var minDate = inputViewDatas.FirstOrDefault(c => c is ResultViewData) as ResultViewData;
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            // A fresh view data is built, so its ChatMessages are replaced by the loaded page
            // below.
            var chatViewData = ViewDataServiceFactory.QueryViewData<ChatViewData>(session, chat);

            // load the latest chat messages.
            ChatUser chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == session.GetDatabaseUser());

            LoadChatMessages(session, chatViewData, chat, minDate?.DateTimeResult);

            return chatViewData;
        }

        /// <summary>
        /// Loads up to 50 messages sent at or before the given date and after the user's cleared
        /// date. One extra row is requested, which tells whether older messages remain.
        /// </summary>
        private void LoadChatMessages(RiaSession session, ChatViewData chatData, Chat chat, DateTime? oldestLoadedMessageDateTime)
        {
            // Users who reach the chat only through a group have no ChatUser, so their queries are
            // not limited by a cleared date.
            ChatUser chatUser = chat.ChatUsers.FirstOrDefault(cu => cu.DatabaseUser == session.GetDatabaseUser());
            List<ChatMessage> olderChatMessages = new List<ChatMessage>();
            // we use oldestLoadedMessageDateTime as the max date but to detect if there are still unloaded message we load one message more as needed.
            olderChatMessages = QueryOlderChatMessages(session, LOAD_CHAT_MESSAGE_COUNT + 1, oldestLoadedMessageDateTime, chat.Id.ToString(), chatUser?.ChatClearedDate);

            // Example: 120 visible messages give the 51 newest; the oldest of them is dropped, 50
            // are returned and HasStillOlderChatMessages is set.
            if (olderChatMessages.Count == LOAD_CHAT_MESSAGE_COUNT + 1)
            {
                // The list is sorted ascending, so index 0 is the oldest message, which is the
                // extra one.
                olderChatMessages.RemoveAt(0);
                chatData.HasStillOlderChatMessages = true;
            }

            var chatMessageData = ViewDataServiceFactory.QueryViewDataCollection<ChatMessageViewData>(session, olderChatMessages);
            chatData.ChatMessages = chatMessageData;
            chatData.ChatMessages.IsSubset = true;
        }

        /// <summary>
        /// Fetches up to count messages of the chat at or before dateTime and after
        /// chatClearedDate, newest first, and returns them sorted ascending. Both bounds are
        /// optional.
        /// </summary>
        public List<ChatMessage> QueryOlderChatMessages(RiaSession session, int count, DateTime? dateTime, string chatId, DateTime? chatClearedDate)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cm");
            hql.AppendLine("FROM ChatMessage cm");
            hql.AppendLine("WHERE cm.Chat.Id = :chatId");
            if (dateTime.HasValue)
            {
                // The bound is inclusive, so the message at the boundary date, usually the oldest
                // one the client already holds, is returned again.
                hql.AppendLine("AND cm.SendDate <= :date");
            }
            
            if (chatClearedDate.HasValue)
            {
                // Strictly after the cleared date, matching the "<=" used for deletion in
                // DeleteMessagesByClearedDate.
                hql.AppendLine("AND cm.SendDate > :chatClearedDate");
            }
            // Sorting newest first before SetMaxResults makes the limit keep the newest rows.
            hql.AppendLine("ORDER BY cm.SendDate desc");
            // chatId must be a numeric string; long.Parse throws otherwise.
            var query = nHibernateSession.CreateQuery(hql.ToString()).SetMaxResults(count);
            query.SetParameter("chatId", long.Parse(chatId));
            if (dateTime.HasValue)
            {
                query.SetDateTime("date", dateTime.Value);
            }

            if (chatClearedDate.HasValue)
            {
                query.SetDateTime("chatClearedDate", chatClearedDate.Value);
            }

            // Sorted again ascending for display, oldest first.
            return query.List<ChatMessage>()
                .ToList().OrderBy(cm => cm.SendDate).ToList();
        }

        /// <summary>
        /// Returns every message of the chat sent at or after dateTime, with no limit and no
        /// cleared-date filter, sorted ascending; a null date returns the whole chat.
        /// </summary>
        public List<ChatMessage> QueryNewerChatMessages(RiaSession session, DateTime? dateTime, string chatId)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            StringBuilder hql = new StringBuilder();
            hql.AppendLine("SELECT cm");
            hql.AppendLine("FROM ChatMessage cm");
            hql.AppendLine("WHERE cm.Chat.Id = :chatId");
            if (dateTime.HasValue)
            {
                // Inclusive, so the anchor message itself is part of the result.
                hql.AppendLine("AND cm.SendDate >= :date");
            }
            hql.AppendLine("ORDER BY cm.SendDate desc");
            var query = nHibernateSession.CreateQuery(hql.ToString());
            query.SetParameter("chatId", long.Parse(chatId));

            if (dateTime.HasValue)
            {
                query.SetDateTime("date", dateTime.Value);
            }

            return query.List<ChatMessage>()
                .ToList().OrderBy(cm => cm.SendDate).ToList();
        }

        /// <summary>
        /// Get the oldest unread message belonging to the user and chat
        /// </summary>
        /// <param name="chatId">The associated chat</param>
        /// <param name="chatClearedDate">The date after which messages should be queried.</param>
        /// <returns>Null if not messages or the oldest ChatMessage</returns>
        public ChatMessage QueryOldestUnreadMessage(RiaSession session, string chatId, DateTime? chatClearedDate)
        {
            // Unread means the current session user's status row has WasRead false; messages with
            // no row for this user, such as those seen only through later membership, never count.
            var databaseUser = session.GetDatabaseUser();
            var nHibernateSession = session.GetNHibernateSession();
            var queryUnreadMessages = new StringBuilder();
                
            queryUnreadMessages.AppendLine("SELECT cm");
            // The join goes through the status rows, so one message yields one row per matching
            // status row.
            queryUnreadMessages.AppendLine("FROM ChatMessage cm JOIN cm.ReceivingUserMessageNotificationStatus status");
            queryUnreadMessages.AppendLine("WHERE cm.Chat.Id = :chatId");
            queryUnreadMessages.AppendLine("AND status.WasRead = 0");
            queryUnreadMessages.AppendLine("AND status.ReceivedByUser.Id = :databaseUserId");
            if (chatClearedDate.HasValue)
            {
                queryUnreadMessages.AppendLine("AND cm.SendDate > :chatClearedDate");
            }
            queryUnreadMessages.AppendLine("ORDER BY cm.SendDate");

            // Sorted ascending with a limit of one row, so the earliest unread message is
            // returned, or null when there is none.
            var query = nHibernateSession.CreateQuery(queryUnreadMessages.ToString())
                .SetMaxResults(1);
            query.SetParameter("chatId", long.Parse(chatId));
            query.SetParameter("databaseUserId", databaseUser.Id);

            if (chatClearedDate.HasValue)
            {
                query.SetDateTime("chatClearedDate", chatClearedDate.Value);
            }

            // Pick the oldest on
            return query.List<ChatMessage>().FirstOrDefault();
        }

        /// <summary>
        /// Deletes the chat for everyone and, after commit, tells each recipient that it was
        /// removed.
        /// </summary>
        public ViewData RemoveChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var connectionIdData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (connectionIdData == null)
            {
                throw new ArgumentException("connectionId is not set");
            }

            // Recipients are read before chat.Remove, because the chat's users and groups are
            // needed to find them.
            foreach (var recipient in GetRecipients(chat))
            {
                // Each closure captures its own recipient, so every user gets a separate
                // notification after commit.
                session.AfterTransactionCommitEvent += delegate (RiaSession sender, EventArgs e)
                {
                    SignalRService.NotifyChatRemoved(recipient.Id, chat.Id, connectionIdData.StringResult);
                };
            }

            chat.Remove();

            return null;
        }

        /// <summary>
        /// Posts a system message into the system chat of a project group or user. The context is a
        /// List&lt;object&gt; holding an optional reason and an optional
        /// NotificationContextElement; the text arrives in StringResult and the owner's id in
        /// LongResult.
        /// </summary>
        public ViewData SendMessageInSystemChat(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextEntityList = contextEntity as List<object>;
            if (contextEntityList == null)
            {
                throw new ArgumentException("contextEntities are not set");
            }

            var reason = contextEntityList.OfType<ReasonForSendingSystemNotification>().FirstOrDefault();
            var notificationDescription = contextEntityList.OfType<NotificationContextElement>().FirstOrDefault();
            // Unlike the other handlers, this ResultViewData holds message data rather than a
            // connection id.
            var chatMessageData = inputViewDatas.OfType<ResultViewData>().FirstOrDefault();
            if (chatMessageData == null)
            {
                throw new ArgumentException("ResultViewData is not set");
            }

            string chatMessage = chatMessageData.StringResult;
            if (string.IsNullOrEmpty(chatMessage))
            {
                throw new ArgumentException("chatMessage is not set");
            }

            // The sender is the current user, so the stored message has an author even though it
            // goes into a system chat.
            CreateChatMessageViewData chatMessageViewData = new CreateChatMessageViewData()
            {
                Content = chatMessage,
                SendDate = DateTime.Now,
                SendByUserId = session.GetDatabaseUser().GetEntityId(session),
                ReasonForSendingNotification = reason
            };

            // Element details are copied into the message data, so the system message keeps them
            // as text.
            if (notificationDescription != null)
            {
                chatMessageViewData.SharedElementName = notificationDescription.Name;
                chatMessageViewData.SharedElementUuid = notificationDescription.Uuid;
                chatMessageViewData.SharedElementId = notificationDescription.EntityId;
                chatMessageViewData.SharedElementStereoTypeName = notificationDescription.StereoTypeName;
                chatMessageViewData.SharedElementTargetStateName = notificationDescription.CurrentStateName;
                chatMessageViewData.SharedElementCurrentStateName = notificationDescription.CurrentStateName;
                chatMessageViewData.SharedElementOwnerName = notificationDescription.OwnerElementName;
            }

            // the sessionQuery has a cache, so this is not critical for performance.
            IElement contextElement = session.Get<IElement>(chatMessageData.LongResult);
            // A ProjectGroup owner leads to the group's system chat; any other element, or none,
            // leads to the system chat of a DatabaseUser owner or of the current user. The chat is
            // created when missing.
            Chat systemChat = GetSystemChat(session, systemChatOwner: contextElement);

            // The message data is the only input, so SendChatMessage runs without a connection id,
            // which it allows only for system chats.
            return SendChatMessage(session, systemChat, new List<ViewData> { chatMessageViewData }, filter);
        }

        /// <summary>
        /// Finds or creates a system chat. A ProjectGroup owner takes the group branch; otherwise
        /// the owner is used as a DatabaseUser, falling back to the session's user. A given
        /// userChats list replaces the database lookup.
        /// </summary>
        private static Chat GetSystemChat(RiaSession session, List<Chat> userChats = null, IElement systemChatOwner = null)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            Chat systemChat = null;
            
            // With a list given, the first system chat in it is taken, even in the group branch.
            if (systemChatOwner is ProjectGroup systemChatProjectGroup)
            {
                if (userChats == null)
                {
                    systemChat = GetProjectGroupSystemChat(nHibernateSession, systemChatProjectGroup);
                }
                else
                {
                    systemChat = userChats.FirstOrDefault(c => c.IsSystemChat);
                }

                // no project group chat exists, create a new one.
                if (systemChat == null)
                {
                    // The chat is created and saved here, so a lookup can write to the database.
                    systemChat = CreateProjectGroupSystemChat(session, systemChatProjectGroup);
                }

                if (systemChat == null)
                {
                    throw new ArgumentException("Can't create system chat");
                }

                return systemChat;
            }

            // An owner that is neither ProjectGroup nor DatabaseUser gives null here and falls
            // back to the current user.
            DatabaseUser systemChatDatabaseUser = systemChatOwner as DatabaseUser;
            if (systemChatDatabaseUser == null)
            {
                systemChatDatabaseUser = session.GetDatabaseUser();
            }

            if (userChats == null)
            {
                systemChat = GetDatabaseUserSystemChat(nHibernateSession, systemChatDatabaseUser);
            }
            else
            {
                systemChat = userChats.FirstOrDefault(c => c.IsSystemChat);
            }

            // Created for the chosen user with a ChatUser row, so later GetUserChats calls find
            // it.
            if (systemChat == null)
            {
                systemChat = CreateDatabaseUserSystemChat(session, systemChatDatabaseUser);
            }

            if (systemChat == null)
            {
                throw new ArgumentException("Can't create system chat");
            }

            return systemChat;
        }

        /// <summary>
        /// Only pushes an "all messages read" signal to the context user's clients; no status row
        /// is changed.
        /// </summary>
        public ViewData SetAllMessagesOnRead(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = contextEntity as DatabaseUser;
            if (contextEntity as DatabaseUser == null)
            {
                throw new ArgumentException("dataBaseUser is not set");
            }
            SignalRService.SetOnClientAllMessagesOnRead(databaseUser.Id.ToString());

            return null;
        }

        /// <summary>
        /// Marks every status row of the current user in this chat as read and saves each one,
        /// including rows already read. WasReceived is left as it is.
        /// </summary>
        public ViewData SetAllNotificationsStatusForDbUserToRead(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var chat = contextEntity as Chat;
            if (chat == null)
            {
                throw new Exception("contextEntity must be of type Chat");
            }

            var databaseUser = session.GetDatabaseUser();
            // Walks all messages of the chat in memory, so the cost grows with the chat's history.
            var notificationStatusList = chat.ChatMessages.SelectMany(m => m.ReceivingUserMessageNotificationStatus).Where(m => m.ReceivedByUser?.Id == databaseUser.Id);
            foreach (var notification in notificationStatusList)
            {
                notification.WasRead = true;
                session.SaveOrUpdate(notification);
            }

            return null;
        }
    }
}
