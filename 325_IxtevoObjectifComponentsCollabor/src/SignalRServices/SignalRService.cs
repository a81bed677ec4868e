/*
 * Keeps one process-wide SignalR client connection to the "ChatHub" hub and forwards chat,
 * presence and video-conference events to it through static methods. Connect creates the
 * connection and its hub proxy and stores both in static fields. It also attaches a Closed handler
 * that waits and calls Connect again, so the link keeps re-establishing itself until
 * CloseConnection clears the field. Every send or query method first checks that the stored
 * connection exists and is Connected, then invokes the hub method by name. The one-way methods
 * hand back the invocation task or null, while the query methods block for the answer. The SignalR
 * property separately holds the self-hosted server that SignalRServiceStarterExtension starts and
 * disposes.
 */
using log4net;
using Microsoft.AspNet.SignalR.Client;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public static class SignalRService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SignalRService));
        /// <summary>
        /// Set and cleared only by SignalRServiceStarterExtension; a non-null value means a hosted
        /// server is running and must be disposed before another one is started.
        /// </summary>
        public static IDisposable SignalR { get; set; }

        /// <summary>
        /// Proxy for the hub on the current connection, replaced together with it in Connect; every
        /// method reads it only after the Connected check, so it is never used before the first
        /// Connect.
        /// </summary>
        private static IHubProxy hubProxy;
        /// <summary>
        /// Current client connection; each Connect replaces it and CloseConnection sets it to null.
        /// The Closed handler compares it by reference to tell whether its own connection is still
        /// the current one.
        /// </summary>
        private static HubConnection connection;
        /// <summary>
        /// Number of consecutive failed Start calls, capped at 70 and reset to 0 on success; it
        /// selects the reconnect delay from retrySpans.
        /// </summary>
        private static int retryCounter = 0;
        /// <summary>
        /// Reconnect delays in seconds, indexed by retryCounter / 10: counts 0 to 9 wait 5 s, 10 to
        /// 19 wait 10 s, and so on; the cap of 70 keeps the index at 7 at most, the last entry, 300
        /// s.
        /// </summary>
        static int[] retrySpans = new int[] { 5, 10, 30, 60, 120, 180, 240, 300 };

        /// <summary>
        /// Returns at once without connecting when the address is empty, collaboration is disabled
        /// or SignalR is off for the current endpoint. Otherwise it builds a new connection, swaps
        /// it into the static fields and starts it. A failed start is logged and counted rather
        /// than thrown, so awaiting callers never see that exception.
        /// </summary>
        public static async Task Connect(string signalRAddress)
        {
            if (string.IsNullOrEmpty(signalRAddress) || ServerExtensions.CurrentEndpoint.AreCollaborationFeaturesDisabled ||
                !ServerExtensions.CurrentEndpoint.IsSignalRServerEnabled)
            {
                return;
            }

            LogSignalR($"Connect: {signalRAddress}");

            // The local reference lets the Closed handler below check later whether the static
            // field still points at this very connection.
            var hubConnection = new HubConnection(signalRAddress);
            connection = hubConnection;
            // On close, waits the delay chosen from retrySpans and then reconnects to the same
            // address. Example: after 25 failed starts the index is 25 / 10 = 2, so it waits 30 s.
            connection.Closed += async () =>
            {
                LogSignalR("Connection closed");
                await Task.Delay(retrySpans[retryCounter / 10] * 1000);
                // Ends the retry chain when CloseConnection has nulled the field or a later
                // Connect has installed another connection, so an old connection's handler never
                // replaces a newer one.
                if (connection != hubConnection)
                {
                    return;
                }
                await Connect(signalRAddress);
            };

            // Errors are only logged here; recovery depends entirely on the Closed handler.
            connection.Error += (exception) => LogSignalR("Connection Error", exception);

            // The proxy is created before Start because the SignalR client fixes its hub
            // subscriptions when the connection starts.
            hubProxy = connection.CreateHubProxy("ChatHub");

            // A process-wide limit on concurrent outgoing HTTP connections per host, applied
            // before Start; it affects every ServicePointManager-based client in the process, not
            // only this connection.
            ServicePointManager.DefaultConnectionLimit = 10;
            try
            {
                LogSignalR("Start connection");
                await connection.Start();
                // A successful start resets the delay to the first entry, 5 s.
                retryCounter = 0;
                LogSignalR($"Connected: {signalRAddress}");
            }
            catch (Exception e)
            {
                LogSignalR("Connection.Start() failed", e);
                // The cap of 70 keeps retryCounter / 10 within the eight entries of retrySpans.
                if (retryCounter < 70)
                {
                    retryCounter++;
                }
            }
        }

        /// <summary>
        /// Clears the field before calling Stop, so the Closed handler raised by stopping sees a
        /// different connection and does not reconnect. Does nothing when there is no connection.
        /// </summary>
        public static void CloseConnection()
        {
            if (connection != null)
            {
                var closingConnection = connection;
                connection = null;
                closingConnection.Stop();
            }
        }

        /// <summary>
        /// Unlike the one-way methods below, blocks with no timeout until the hub answers and
        /// returns the hub's boolean reply. It returns false when not connected or when the call
        /// fails, because a faulted invocation makes t.Result throw and Wait rethrows that here.
        /// </summary>
        public static bool SendMessage(SendMessageData messageData)
        {
            if (connection == null || connection.State != ConnectionState.Connected)
            {
                return false;
            }
            try
            {
                var result = false;
                hubProxy.Invoke<bool>("SendMessage", messageData).ContinueWith(t => result = t.Result).Wait();
                return result;
            }
            catch (Exception e)
            {
                LogSignalR("SendMessage failed", e);
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of a task when not connected, so callers must check for null before
        /// awaiting. The catch only sees exceptions thrown while starting the invocation; a failure
        /// of the remote call itself is reported through the returned task.
        /// </summary>
        public static Task NotifyNewChatCreated(long recepientId, long chatId, string createrConnectionId, long createrId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("NewChatCreated", recepientId, chatId, createrConnectionId, createrId);
            }
            catch (Exception e)
            {
                LogSignalR("NotifyNewChatCreated failed", e);
                return null;
            }
        }

        public static Task NotifyChatRemoved(long recepientId, long chatId, string createrConnectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("ChatRemoved", recepientId, chatId, createrConnectionId);
            }
            catch (Exception e)
            {
                LogSignalR("NotifyChatRemoved failed", e);
                return null;
            }
        }

        public static Task SendVideoConferenceInvite(string recepientId, string createrConnectionId, string createrName,
            string conferenceId, string conferenceName, string serverEndPoint, string chatId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                // Invoke passes the arguments positionally, so their order must match the hub
                // method's parameter order.
                return hubProxy.Invoke("SendVideoConferenceInvite", recepientId, createrConnectionId, createrName, conferenceId, conferenceName, serverEndPoint, chatId);
            }
            catch (Exception e)
            {
                LogSignalR("SendVideoConferenceInvite failed", e);
                return null;
            }
        }

        /// <summary>
        /// Same connection guard, but an exception raised while starting the call is logged and
        /// rethrown instead of becoming null; the Send methods from here through SendIsOutputMuted
        /// follow this pattern.
        /// </summary>
        public static Task SendRunningConferenceIds(Dictionary<string, string> conferenceIds, string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendRunningConferenceIds", conferenceIds, connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendRunningConferenceIds failed", e);
                throw;
            }
        }

        public static Task SendAddRunningConference(VideoConferenceDTO videoConferenceDTO)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                // The DTO is passed as a single argument and serialized by the SignalR client's
                // JSON serializer.
                return hubProxy.Invoke("SendAddRunningConference", videoConferenceDTO);
            }
            catch (Exception e)
            {
                LogSignalR("SendAddRunningConference failed", e);
                throw;
            }
        }

        public static Task SendRemoveRunningConference(VideoConferenceDTO videoConferenceDTO)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendRemoveRunningConference", videoConferenceDTO);
            }
            catch (Exception e)
            {
                LogSignalR("SendRemoveRunningConference failed", e);
                throw;
            }
        }


        public static Task SendClientHangedUp(string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendClientHangedUp", connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendClientHangedUp failed", e);
                throw;
            }
        }

        public static Task SendQueryConference(string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendQueryConference", connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendQueryConference failed", e);
                throw;
            }
        }

        public static Task SendConferenceIsNotAvailable(string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendConferenceIsNotAvailable", connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendConferenceIsNotAvailable failed", e);
                throw;
            }
        }

        public static Task SendVideoConferenceConnectionClosed(string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendVideoConferenceConnectionClosed", connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendVideoConferenceConnectionClosed failed", e);
                throw;
            }
        }

        public static Task SendClientHasConnected(string connectionId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendClientHasConnected", connectionId);
            }
            catch (Exception e)
            {
                LogSignalR("SendClientHasConnected failed", e);
                throw;
            }
        }

        public static Task SendClientIsScreenSharing(string connectionId, bool isScreenSharing)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendClientIsScreenSharing", connectionId, isScreenSharing);
            }
            catch (Exception e)
            {
                LogSignalR("SendClientIsScreenSharing failed", e);
                throw;
            }
        }

        public static Task SendIsCamMuted(string connectionId, bool isCamMuted)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendIsCamMuted", connectionId, isCamMuted);
            }
            catch (Exception e)
            {
                LogSignalR("SendIsCamMuted failed", e);
                throw;
            }
        }

        public static Task SendIsMicMuted(string connectionId, bool isMicMuted)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendIsMicMuted", connectionId, isMicMuted);
            }
            catch (Exception e)
            {
                LogSignalR("SendIsMicMuted failed", e);
                throw;
            }
        }

        public static Task SendIsOutputMuted(string connectionId, bool isOutputMuted)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendIsOutputMuted", connectionId, isOutputMuted);
            }
            catch (Exception e)
            {
                LogSignalR("SendIsOutputMuted failed", e);
                throw;
            }
        }


        /// <summary>
        /// Blocks for up to 5000 ms for the hub's answer. A timeout becomes an exception so that it
        /// takes the same path as a failed call: logged and reported as false, which callers cannot
        /// tell apart from not being connected.
        /// </summary>
        public static bool GetIsUserConnected(string dbUserId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return false;
                }
                var task = hubProxy.Invoke<bool>("IsUserConnected", dbUserId);
                var result = false;
                // Wait returns false once 5000 ms pass without the continuation completing; a
                // faulted invocation makes t.Result throw inside the continuation, and Wait
                // rethrows that as an AggregateException.
                var isSuccessful = task.ContinueWith(t => result = t.Result).Wait(5000);
                if (!isSuccessful)
                {
                    throw new Exception("Wait Timeout");
                }
                return result;
            }
            catch (Exception e)
            {
                LogSignalR("GetIsUserConnected failed", e);
                return false;
            }
        }

        /// <summary>
        /// Returns null both when not connected and on failure or timeout, whereas
        /// GetAreUsersInCall returns an empty list in those cases, so callers must handle null
        /// here.
        /// </summary>
        public static IEnumerable<string> GetAreUsersConnected(List<string> dbUserIds)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                var task = hubProxy.Invoke<List<string>>("AreUsersConnected", dbUserIds);
                var result = new List<string>();
                // After a completed wait, result holds the hub's reply, which replaces the initial
                // empty list and may itself be null.
                var isSuccessful = task.ContinueWith(t => result = t.Result).Wait(5000);
                if (!isSuccessful)
                {
                    throw new Exception("Wait Timeout");
                }
                return result;
            }
            catch (Exception e)
            {
                LogSignalR("GetAreUsersConnected failed", e);
                return null;
            }
        }

        /// <summary>
        /// Uses the same 5000 ms blocking pattern as GetIsUserConnected, with false for not
        /// connected, failure and timeout.
        /// </summary>
        public static bool GetIsUserInCall(string dbUserId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return false;
                }
                var task = hubProxy.Invoke<bool>("IsUserInCall", dbUserId);
                var result = false;
                var isSuccessful = task.ContinueWith(t => result = t.Result).Wait(5000);
                if (!isSuccessful)
                {
                    throw new Exception("Wait Timeout");
                }
                return result;
            }
            catch (Exception e)
            {
                LogSignalR("GetIsUserInCall failed", e);
                return false;
            }
        }

        /// <summary>
        /// Never returns null from its own paths: not connected, failure and timeout all give a new
        /// empty list.
        /// </summary>
        public static List<string> GetAreUsersInCall(List<string> dbUserIds)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return new List<string>();
                }
                var task = hubProxy.Invoke<List<string>>("AreUsersInCall", dbUserIds);
                var result = new List<string>();
                var isSuccessful = task.ContinueWith(t => result = t.Result).Wait(5000);
                if (!isSuccessful)
                {
                    throw new Exception("Wait Timeout");
                }
                return result;
            }
            catch (Exception e)
            {
                LogSignalR("GetAreUsersInCall failed", e);
                return new List<string>();
            }
        }

        /// <summary>
        /// Turns start-up exceptions into null like the chat notifications, rather than rethrowing
        /// like the conference-state methods.
        /// </summary>
        public static Task SendClientHasDeclinedInvite(string createrId, string receiverName)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendClientHasDeclinedInvite", createrId, receiverName);
            }
            catch (Exception e)
            {
                LogSignalR("SendClientHasDeclinedInvite failed", e);
                return null;
            }
        }

        public static Task SendCloseInvite(string chatId, List<string> recipientsIds)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SendCloseInvite", chatId, recipientsIds);
            }
            catch (Exception e)
            {
                LogSignalR("SendCloseInvite failed", e);
                return null;
            }
        }

        /// <summary>
        /// Prefixes every message with the current connection id, left blank when there is no
        /// connection, and writes it at Info level even for failures. Any exception from logging is
        /// swallowed, so a logging problem never breaks a send or a reconnect.
        /// </summary>
        private static void LogSignalR(string message, Exception exception = null)
        {
            try
            {
                var text = $"Connection Id {connection?.ConnectionId} : {message}";
                _logger.Info(text, exception);
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Follows the same pattern as SendCloseInvite: null when not connected and null after a
        /// logged start-up exception.
        /// </summary>
        public static Task SetOnClientAllMessagesOnRead(string recipientsId)
        {
            try
            {
                if (connection == null || connection.State != ConnectionState.Connected)
                {
                    return null;
                }
                return hubProxy.Invoke("SetOnClientAllMessagesOnRead", recipientsId);
            }
            catch (Exception e)
            {
                LogSignalR("SetOnClientAllMessagesOnRead failed", e);
                return null;
            }
        }
    }
}
