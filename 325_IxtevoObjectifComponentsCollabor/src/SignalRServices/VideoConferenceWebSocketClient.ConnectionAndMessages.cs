/*
 * Keeps one static WebSocket connection to a Node JS collaboration server and forwards the
 * server's messages to SignalRService. SetUpWebSocketClient must run first: it builds the socket,
 * wires its events and starts a 60-second timer that reopens the socket whenever it is neither
 * connecting nor open. Fire-and-forget requests are JSON objects with an "operation" field, sent
 * only while the socket is open and otherwise dropped. Each incoming message goes through a chain
 * of parsers, and the first that recognises its operation hands the content on. The
 * is-user-in-conference query pairs request and reply through a Guid held in ServerResponses.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using WebSocket4Net;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public static class VideoConferenceWebSocketClient
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(VideoConferenceWebSocketClient));
        /// <summary>
        /// Pending is-user-in-conference queries, keyed by the Guid sent with each request; an
        /// entry exists only while QueryNodeJSIsUserInConference is waiting, so a reply arriving
        /// later finds nothing and is ignored.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, TaskCompletionSource<bool>> ServerResponses = new ConcurrentDictionary<Guid, TaskCompletionSource<bool>>();

        private static WebSocket _webSocket;
        private static string _uri;
        private static readonly int[] retrySpans = { 5, 10, 30, 60, 120, 180, 240, 300 };
        private static int retryCounter = 0;
        private static System.Timers.Timer reconnectTimer;

        /// <summary>
        /// Runs every 60 s once Connect has started the timer; any state other than Connecting or
        /// Open, for example Closed after a dropped link, leads to another Open attempt.
        /// </summary>
        private static void ReconnectTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_webSocket.State != WebSocketState.Connecting && _webSocket.State != WebSocketState.Open)
            {
                _logger.Info("Websocket connection: Try to reconnect to Node JS (Collaboration)");
                Connect();
            }
        }

        /// <summary>
        /// Serialises to {"operation":"newConference","content":{...conference fields...}}; while
        /// the socket is missing or not open, the conference is not sent and the caller gets no
        /// signal, and send errors are only logged.
        /// </summary>
        public static void AddConferenceToServer(VideoConferenceDTO conferenceDTO)
        {
            try
            {
                if (_webSocket == null || _webSocket.State != WebSocketState.Open)
                {
                    return;
                }

                var command = new { operation = "newConference", content = conferenceDTO };
                _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(command));
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public static void GetRunningConferences(string databaseUserId, string connectionId)
        {
            try
            {
                if (_webSocket == null || _webSocket.State != WebSocketState.Open)
                {
                    return;
                }

				// Anonymous member names become the JSON keys, giving
				// {"operation":"getRunningConferences","databaseUserId":...,"connectionId":...};
				// the answer is handled later by TrySendRunningConferenceIds, which passes the
				// returned connectionId on to SignalRService.
				var command = new { operation = "getRunningConferences", databaseUserId, connectionId };
                _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(command));
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public static void UpdateVideoConference(string chatId, string[] databaseUserIds)
        {
            try
            {
                if (_webSocket == null || _webSocket.State != WebSocketState.Open)
                {
                    return;
                }

                // The chat id and the whole user id array sit at the top level rather than under
                // "content"; nothing is awaited, so any reaction from the server arrives as a
                // separate message.
                var command = new { operation = "updateConference", chatId, databaseUserIds };
                _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(command));
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public static bool GetIsUserInConference(string databaseUserId)
        {
            if (_webSocket == null || _webSocket.State != WebSocketState.Open)
            {
                return false;
            }

            // Blocks the calling thread on the async query until the reply arrives or the 4-second
            // timeout passes; a socket that is not open answers false at once, the same value as
            // "not in a conference".
            return QueryNodeJSIsUserInConference(databaseUserId).Result;
        }

        public static async Task<bool> QueryNodeJSIsUserInConference(string databaseUserId)
        {
            // Completed by SendIsInConference once websocket_MessageReceived parses a reply
            // carrying the same identificator.
            var tcs = new TaskCompletionSource<bool>();
            Guid identificator = Guid.NewGuid();

            try
            {
                // Registered before sending so that even an immediate reply finds its entry.
                ServerResponses.TryAdd(identificator, tcs);
                var command = new { operation = "getIsUserInConference", databaseUserId, identificator = identificator.ToString() };
                _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(command));

                int timeout = 4000;
                // Races the reply against a 4000 ms delay; on timeout the result is false, so a
                // silent server looks the same as a user who is not in a conference.
                var finishedTask = await Task.WhenAny(new Task[] { tcs.Task, Task.Delay(timeout) });

                if (finishedTask == tcs.Task)
                {
                    return await tcs.Task;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception while registering or sending is logged and also reported as false.
                _logger.Error(ex);
                return false;
            }
            finally
            {
                // Removal runs on every exit path, so a reply that arrives after the timeout finds
                // no entry and SendIsInConference drops it.
                ServerResponses.TryRemove(identificator, out tcs);
            }
        }

        public static void SendIsInConference(Guid identificator, bool isInConference)
        {
            if (ServerResponses.TryGetValue(identificator, out var taskCompletionSource))
            {
                // TrySetResult does not throw when the source is already completed, so a second
                // reply for the same identificator has no effect.
                taskCompletionSource.TrySetResult(isInConference);
            }
        }

        public static void SetUpWebSocketClient(string uri)
        {
            try
            {
                _uri = uri;
                _webSocket = new WebSocket(_uri, "", sslProtocols: System.Security.Authentication.SslProtocols.None);
                _webSocket.Security.AllowUnstrustedCertificate = false;
                _webSocket.Security.AllowNameMismatchCertificate = false;
                // Overrides the SslProtocols.None passed to the constructor, so secure connections
                // negotiate TLS 1.2 only.
                _webSocket.Security.EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12;

                _webSocket.Opened += websocket_Opened;
                _webSocket.Error += websocket_Error;
                _webSocket.Closed += websocket_Closed;
                _webSocket.MessageReceived += websocket_MessageReceived;

                // 60000 ms means a dropped connection is retried about once a minute; the timer is
                // created stopped and only starts inside Connect.
                reconnectTimer = new System.Timers.Timer { Interval = 60000 };
                reconnectTimer.Elapsed += ReconnectTimer_Elapsed;

                // The first Open is attempted immediately rather than after the first timer tick.
                Connect();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        private static void Connect()
        {
            // Open is skipped while an attempt is in progress or the socket is already open, so a
            // timer tick never starts a second handshake.
            if (_webSocket.State != WebSocketState.Connecting && _webSocket.State != WebSocketState.Open)
            {
                _webSocket.Open();
            }
            // Starting the timer here keeps the once-a-minute check running while the socket is
            // up, ready for a later close.
            reconnectTimer.Start();
        }

        private static void websocket_Opened(object sender, EventArgs e)
        {
            _logger.Info("Websocket connection opened to Node JS (Collaboration)");
            retryCounter = 0;
        }

        private static void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            _logger.Error(e.Exception);
        }

        private static async void websocket_Closed(object sender, EventArgs e)
        {
            // The close is only logged; reconnection is left to the timer, so after a drop up to
            // about 60 s can pass before the next attempt.
            _logger.Error("Websocket connection closed to Node JS (Collaboration)");
        }

        private static void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                // Each parser deserialises the whole message against its own expected shape. It
                // returns false when the operation differs or the shape does not fit, so the
                // message moves on to the next parser, and the first true ends the chain. A
                // message that no parser accepts is dropped without logging.
                if (TrySendRunningConferenceIds(e.Message))
                {
                    return;
                }

                if (TrySendUpdateRunningConferenceIds(e.Message))
                {
                    return;
                }

                if (TrySendClientHangedUp(e.Message))
                {
                    return;
                }

                if (TrySendQueryConference(e.Message))
                {
                    return;
                }

                if (TrySendConferenceIsNotAvailable(e.Message))
                {
                    return;
                }

                if (TrySendVideoConferenceConnectionClosed(e.Message))
                {
                    return;
                }

                if (TrySendClientHasConnected(e.Message))
                {
                    return;
                }

                if (TrySendClientIsScreenSharing(e.Message))
                {
                    return;
                }

                if (TrySendIsCameraMuted(e.Message))
                {
                    return;
                }

                if (TrySendIsMicrophoneMuted(e.Message))
                {
                    return;
                }

                if (TrySendIsOutputMuted(e.Message))
                {
                    return;
                }

                if (TrySendIsUserInConference(e.Message))
                {
                    return;
                }
            }
            catch
            {
            }
        }

        private static bool TrySendRunningConferenceIds(string message)
        {
            try
            {
                // The anonymous object only supplies the shape for DeserializeAnonymousType, and
                // its values are replaced by the message's, e.g.
                // {"operation":"getRunningConferences","content":{"conferenceIds":...,"connectionId":"..."}}.
                var baseOperation = new { operation = "", content = new RunningConferencesDTO() };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                // The reply reuses the operation name of the outgoing request from
                // GetRunningConferences.
                if (command.operation != "getRunningConferences")
                {
                    return false;
                }

                var runningConferencesDTO = command.content;
                // If this call throws, the catch below returns false and the message continues
                // down the chain, where no later parser accepts this operation name.
                SignalRService.SendRunningConferenceIds(runningConferencesDTO.conferenceIds, runningConferencesDTO.connectionId);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendUpdateRunningConferenceIds(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = new VideoConferenceDTO() };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                // Both operations share the VideoConferenceDTO content shape; any other operation
                // name returns false.
                switch (command.operation)
                {
                    case "addRunningConference":
                        SignalRService.SendAddRunningConference(command.content);
                        break;
                    case "removeRunningConference":
                        SignalRService.SendRemoveRunningConference(command.content);
                        break;
                    default:
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendClientHangedUp(string message)
        {
            try
            {
                // content is read as a string, so a message whose content is an object or array
                // fails to deserialise here and is passed on to the next parser.
                var baseOperation = new { operation = "", content = "" };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "clientHangedUp")
                {
                    return false;
                }

                SignalRService.SendClientHangedUp(command.content);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendVideoConferenceConnectionClosed(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = "" };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "videoConferenceConnectionClosed")
                {
                    return false;
                }

                // The content string is handed over unchanged; what it holds is left to
                // SignalRService.
                SignalRService.SendVideoConferenceConnectionClosed(command.content);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendQueryConference(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = "" };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "queryConference")
                {
                    return false;
                }

                SignalRService.SendQueryConference(command.content);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendConferenceIsNotAvailable(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = "" };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "conferenceIsNotAvailable")
                {
                    return false;
                }

                SignalRService.SendConferenceIsNotAvailable(command.content);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendClientHasConnected(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = "" };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "clientHasConnected")
                {
                    return false;
                }

                SignalRService.SendClientHasConnected(command.content);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendClientIsScreenSharing(string message)
        {
            try
            {
                // Flags arrive as strings and are parsed with bool.TryParse, which accepts "true"
                // or "False" in any letter case and rejects values such as "1" or "yes".
                var baseOperation = new { operation = "", content = new { signalrconnectionid = "", isScreenSharing = "" } };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "clientIsScreenSharing")
                {
                    return false;
                }

                if (bool.TryParse(command.content.isScreenSharing, out bool isScreenSharing))
                {
                    SignalRService.SendClientIsScreenSharing(command.content.signalrconnectionid, isScreenSharing);
                    return true;
                }
                else
                {
                    // An unparsable flag returns false, so the message runs through the remaining
                    // parsers and ends up unhandled.
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendIsCameraMuted(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = new { signalrconnectionid = "", isCamMuted = "" } };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "isCamMuted")
                {
                    return false;
                }

                // Same handling as screen sharing, with the flag read from the isCamMuted key.
                if (bool.TryParse(command.content.isCamMuted, out bool isCamMuted))
                {
                    SignalRService.SendIsCamMuted(command.content.signalrconnectionid, isCamMuted);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendIsMicrophoneMuted(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = new { signalrconnectionid = "", isMicMuted = "" } };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "isMicMuted")
                {
                    return false;
                }

                // Same handling, with the flag read from the isMicMuted key.
                if (bool.TryParse(command.content.isMicMuted, out bool isMicMuted))
                {
                    SignalRService.SendIsMicMuted(command.content.signalrconnectionid, isMicMuted);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendIsOutputMuted(string message)
        {
            try
            {
                var baseOperation = new { operation = "", content = new { signalrconnectionid = "", isOutputMuted = "" } };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                if (command.operation != "isOutputMuted")
                {
                    return false;
                }

                // Same handling, with the flag read from the isOutputMuted key.
                if (bool.TryParse(command.content.isOutputMuted, out bool isOutputMuted))
                {
                    SignalRService.SendIsOutputMuted(command.content.signalrconnectionid, isOutputMuted);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        private static bool TrySendIsUserInConference(string message)
        {
            try
            {
                // Unlike the mute flags, isInConference is typed bool here, so a JSON true or
                // false is read directly, while identificator is a string that must parse as a
                // Guid.
                var baseOperation = new { operation = "", content = new { isInConference = false, identificator = "" } };
                var command = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, baseOperation);

                // Matches replies to the request from QueryNodeJSIsUserInConference, which uses
                // the same operation name and sends the Guid as a string.
                if (command.operation != "getIsUserInConference")
                {
                    return false;
                }

                // A missing or malformed identificator cannot be paired with a pending query, so
                // the reply is rejected; Guid.TryParse returns false for null.
                if (!Guid.TryParse(command.content.identificator, out var identificator))
                {
                    return false;
                }

                // Completes the waiting query if it is still registered; after its timeout the
                // lookup fails and the value is discarded.
                SendIsInConference(identificator, command.content.isInConference);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
