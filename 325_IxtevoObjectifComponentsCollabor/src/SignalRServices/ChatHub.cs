/*
 * Relays real-time chat and video-conference signals between browser clients over SignalR, keyed
 * by database user id. A static list of (user id, connection id) pairs is shared by all hub
 * instances and guarded by a lock on the list. Login fills it and OnDisconnected empties it one
 * connection at a time. Every broadcast works on a copy taken by SnapshotClients, so sends run
 * outside the lock. Most methods look up a user's connections and call one client method on each,
 * swallowing any exception per connection. GetIsClientInCall and SendIsClientInCall form a
 * request/reply pair matched through a Guid-keyed table of pending answers.
 */
using Microsoft.AspNet.SignalR;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public class ChatHub : Hub<IClient>
    {
        /// <summary>
        /// Holds one entry per user id and connection id pair, so a user with several open tabs or
        /// devices has several entries. Hub instances are created per call, so this state must stay
        /// static, and every access goes through lock(ChatClients).
        /// </summary>
        static List<KeyValuePair<string, string>> ChatClients = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Pending in-call queries, keyed by the Guid sent to the client; each entry lives only
        /// while GetIsClientInCall awaits its answer.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, TaskCompletionSource<bool>> ClientResponses
            = new ConcurrentDictionary<Guid, TaskCompletionSource<bool>>();

        /// <summary>
        /// Copies the list under the lock, so callers can enumerate it and send to clients without
        /// holding the lock or racing with Login and OnDisconnected.
        /// </summary>
        private static List<KeyValuePair<string, string>> SnapshotClients()
        {
            lock (ChatClients)
            {
                return ChatClients.ToList();
            }
        }

        #region Methods

        /// <summary>
        /// Registers the caller's connection for dbUserId and returns its connection id. A repeat
        /// Login on the same connection finds the identical pair and adds nothing. UserConnected is
        /// announced only when a pair was actually added, and it runs outside the lock, so the
        /// broadcast never holds it.
        /// </summary>
        public string Login(string dbUserId)
        {
            var newChatClient = new KeyValuePair<string, string>(dbUserId, Context.ConnectionId);
            bool added = false;
            lock (ChatClients)
            {
                if (!ChatClients.Contains(newChatClient))
                {
                    ChatClients.Add(newChatClient);
                    added = true;
                }
            }
            if (added)
            {
                UserConnected(dbUserId);
             }
            return Context.ConnectionId;
        }

        public void UserConnected(string dbUserId)
        {
            // Every connection of every other user is told, including all tabs of each; the user's
            // own other connections are skipped because their key equals dbUserId.
            foreach (string connectionId in SnapshotClients().Where(client => client.Key != dbUserId).Select(cc => cc.Value).ToList())
            {
                var client = Clients.Client(connectionId);
                if (client != null)
                {
                    try
                    {
                        // A failure on one connection is ignored so the rest still get the notice.
                        client.UserConnected(dbUserId);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void UserDisconnected(string dbUserId)
        {
            // Same fan-out as UserConnected; OnDisconnected calls it only after the user's last
            // connection is gone.
            foreach (string connectionId in SnapshotClients().Where(client => client.Key != dbUserId).Select(cc => cc.Value).ToList())
            {
                var client = Clients.Client(connectionId);
                if (client != null)
                {
                    try
                    {
                        client.UserDisconnected(dbUserId);
                    }
                    catch
                    {
                    }
                }
            }
        }
        

        /// <summary>
        /// Delivers a message to each connection of the receiver except the calling connection and
        /// the one named in messageData.ConnectionId. The return value is the outcome of the last
        /// connection tried: with two connections where the first succeeds and the second throws,
        /// it ends false; with no connections it is false.
        /// </summary>
        public bool SendMessage(SendMessageData messageData)
        {
            bool result = false;
            List<string> connectedUsersIds = FindConnections(messageData.ReceiverId).Where(id => id != messageData.ConnectionId).ToList();
            foreach (var id in connectedUsersIds)
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                        client.ReceiveMessage(messageData);
                        result = true;
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tells the recipient's other connections that a chat was created, skipping both the
        /// caller and the creator's connection id. Chat ids and user ids travel as longs but are
        /// matched as strings via ToString.
        /// </summary>
        public void NewChatCreated(long recepientId, long chatId, string createrConnectionId, long createrId)
        {
            foreach (var id in FindConnections(recepientId.ToString()).Where(id => id != createrConnectionId))
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                        client.NewChatCreated(chatId, createrId);

                    } catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of NewChatCreated for removal, with the same exclusions.
        /// </summary>
        public void ChatRemoved(long recepientId, long chatId, string createrConnectionId)
        {
            foreach (var id in FindConnections(recepientId.ToString()).Where(id => id != createrConnectionId))
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                        client.ChatRemoved(chatId);

                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other recipient fan-outs, no connection besides the caller's is excluded
        /// here.
        /// </summary>
        public void SendVideoConferenceInvite(string recepientId, string createrId, string createrName, string conferenceId, string conferenceName, string serverEndPoint, string chatId)
        {
            foreach (var id in FindConnections(recepientId))
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                        client.VideoConferenceInvite(createrName, conferenceId, conferenceName, serverEndPoint, chatId, createrId);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Removes the closing connection's pair. If none matched, FirstOrDefault yields the
        /// default pair, Remove finds nothing, and the check below skips the broadcast.
        /// UserDisconnected is sent only when no other connection of that user remains, so closing
        /// one of two tabs stays silent.
        /// </summary>
        public override Task OnDisconnected(bool stopCalled)
        {
            KeyValuePair<string, string> chatClient;
            lock (ChatClients)
            {
                chatClient = ChatClients.FirstOrDefault(cc => cc.Value == Context.ConnectionId);
                ChatClients.Remove(chatClient);
            }
            if (!chatClient.Equals(default(KeyValuePair<string, string>)))
            {
                if (!IsUserConnected(chatClient.Key))
                {
                    UserDisconnected(chatClient.Key);
                }
            }
            return base.OnDisconnected(stopCalled);
        }

        /// <summary>
        /// Returns the receiver's connection ids minus the calling connection, so a call is never
        /// echoed back to the connection that made it; an unknown id yields an empty list.
        /// </summary>
        private List<string> FindConnections(string receiverId)
        {
            return SnapshotClients().Where(cc => cc.Key == receiverId && cc.Value != Context.ConnectionId).Select(cc => cc.Value).ToList();
        }

        /// <summary>
        /// Targets a single known connection id rather than a user, with the same
        /// swallow-on-failure pattern as the fan-outs.
        /// </summary>
        public void SendRunningConferenceIds(Dictionary<string, string> conferenceIds, string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveRunningConferenceIds(conferenceIds);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Collects the connections of every listed user, then sends to each; a connection appears
        /// twice only if a user id is listed twice.
        /// </summary>
        public void SendAddRunningConference(VideoConferenceDTO videoConferenceDTO)
        {
            var connections = new List<string>();
            foreach (var id in videoConferenceDTO.DatabaseUserIds)
            {
                connections.AddRange(FindConnections(id));
            }

            foreach (var id in connections)
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                       client.ReceiveAddRunningConference(videoConferenceDTO.ChatId , videoConferenceDTO.ConferenceId);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Same collection as SendAddRunningConference, but only the chat id is sent.
        /// </summary>
        public void SendRemoveRunningConference(VideoConferenceDTO videoConferenceDTO)
        {
            var connections = new List<string>();

            foreach (var id in videoConferenceDTO.DatabaseUserIds)
            {
                connections.AddRange(FindConnections(id));
            }

            foreach (var id in connections)
            {
                var client = Clients.Client(id);
                if (client != null)
                {
                    try
                    {
                        client.ReceiveRemoveRunningConference(videoConferenceDTO.ChatId);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// These single-connection relays each pass one call-state signal to a connection id the
        /// caller already holds.
        /// </summary>
        public void SendClientHangedUp(string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveClientHangedUp();
                }
                catch
                {

                }
            }
        }

        public void SendQueryConference(string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveQueryConference();
                }
                catch
                {

                }
            }
        }

        public void SendConferenceIsNotAvailable(string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveConferenceIsNotAvailable();
                }
                catch
                {

                }
            }
        }

        public void SendVideoConferenceConnectionClosed(string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveVideoConferenceConnectionClosed();
                }
                catch
                {

                }
            }
        }

        public void SendClientHasConnected(string connectionId)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveClientHasConnected();
                }
                catch
                {

                }
            }
        }

        public void SendClientIsScreenSharing(string connectionId, bool isScreenSharing)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveClientIsScreenSharing(isScreenSharing);
                }
                catch
                {

                }
            }
        }

        public void SendIsCamMuted(string connectionId, bool isCamMuted)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveIsCamMuted(isCamMuted);
                }
                catch
                {

                }
            }
        }

        public void SendIsMicMuted(string connectionId, bool isMicMuted)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveIsMicMuted(isMicMuted);
                }
                catch
                {

                }
            }
        }

        public void SendIsOutputMuted(string connectionId, bool isOutputMuted)
        {
            var client = Clients.Client(connectionId);
            if (client != null)
            {
                try
                {
                    client.ReceiveIsOutputMuted(isOutputMuted);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Checks the full snapshot, so unlike FindConnections it counts the calling connection
        /// too.
        /// </summary>
        public bool IsUserConnected(string dbUserId)
        {
            if (SnapshotClients().Any(client => client.Key == dbUserId))
            {
                return true;
            }

            return false;
        }
        
        public List<string> AreUsersConnected(List<string> dbUserIds)
        {
            List<string> areConnected = new List<string>();
            
            foreach (var dbUserId in dbUserIds)
            {
                if (!IsUserConnected(dbUserId))
                {
                    areConnected.Add(dbUserId);
                }
            }

            return areConnected;
        }

        /// <summary>
        /// Keeps the ids for which IsUserInCall is true. Each check may wait up to three seconds
        /// per connection, and the users are checked one after another.
        /// </summary>
        public List<string> AreUsersInCall(List<string> dbUserIds)
        {
            List<string> areInCall = new List<string>();
            foreach (var dbUserId in dbUserIds)
            {
                if (IsUserInCall(dbUserId))
                {
                    areInCall.Add(dbUserId);
                }
            }

            return areInCall;
        }

        /// <summary>
        /// Asks every connection of the user other than the caller and reports true if any answers
        /// true. A user with no other connections is reported as not in a call without asking
        /// anyone.
        /// </summary>
        public Boolean IsUserInCall(string dbUserId)
        {
            List<bool> areInCall = new List<bool>();
            var connections = FindConnections(dbUserId);
            if (connections == null || !connections.Any())
            {
                return false;
            }
           
            foreach (var connection in connections)
            {
                // .Result waits for each answer or timeout in turn, so the waits add up: three
                // silent connections take about nine seconds.
                areInCall.Add(GetIsClientInCall(connection).Result);
            }

            return areInCall.Any(r => r);
        }

        /// <summary>
        /// Registers a pending answer under a fresh Guid, asks the client, then waits for whichever
        /// comes first: the reply through SendIsClientInCall or a 3000 ms delay. A reply of true
        /// within that window gives true; a reply of false, or no reply, gives false.
        /// </summary>
        public async Task<bool> GetIsClientInCall(string connectionId)
        {
            var responseTask = new TaskCompletionSource<bool>();
            Guid identificator = Guid.NewGuid();
            ClientResponses.TryAdd(identificator, responseTask);
            var client = Clients.Client(connectionId);
            try
            {
                client.IsClientInCall(identificator);
                int timeout = 3000;  // milliseconds
                var completedTask = responseTask.Task;
                return await Task.WhenAny(completedTask, Task.Delay(timeout)) == completedTask 
                    && await completedTask;
            }
            finally
            {
                // Removing the entry in finally means a reply that arrives after the timeout finds
                // nothing in SendIsClientInCall and is dropped.
                ClientResponses.TryRemove(identificator, out responseTask);
            }
        }

        /// <summary>
        /// Called by the client with the Guid it was given. TrySetResult ignores a second answer
        /// for the same Guid, and an unknown or expired Guid does nothing.
        /// </summary>
        public void SendIsClientInCall(Guid identificator, bool isInCall)
        {
            if (ClientResponses.TryGetValue(identificator, out TaskCompletionSource<bool> tcs))
            {
                tcs.TrySetResult(isInCall);
            }
        }

        /// <summary>
        /// Notifies every connection of the inviting user except the caller.
        /// </summary>
        public void SendClientHasDeclinedInvite(string createrId, string receiverName)
        {
            foreach (var connectionId in FindConnections(createrId))
            {
                var client = Clients.Client(connectionId);
                if (client != null)
                {
                    try
                    {
                        client.ReceiveClientHasDeclinedInvite(receiverName);
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Closes the invite for chatId on every connection of each listed recipient.
        /// </summary>
        public void SendCloseInvite(string chatId, List<string> recipientsIds)
        {
            foreach (var recipientId in recipientsIds)
            {
                foreach (var connectionId in FindConnections(recipientId))
                {
                    var client = Clients.Client(connectionId);
                    if (client != null)
                    {
                        try
                        {
                            client.CloseInvite(chatId);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the recipient's other connections, not the calling one, to mark every message as
        /// read.
        /// </summary>
        public void SetOnClientAllMessagesOnRead(string recipientId)
        {
            foreach (var connectionId in FindConnections(recipientId).Where(cc => cc != Context.ConnectionId))
            {
                var client = Clients.Client(connectionId);
                if (client != null)
                {
                    try
                    {
                        client.SetOnClientAllMessagesOnRead(recipientId);
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

    }
}
