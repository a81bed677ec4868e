/*
 * Tests the collaboration services through three routes: ModelServiceFactory.ExecuteCommand with
 * full service type names, ChatHub instances wired to a recording client proxy, and the SignalR
 * starter extension. CurrentEndpoint.CurrentEndpointInformation and SignalRService.SignalR are
 * static, so tests that change them put them back or stop the server in a finally block. Each hub
 * test builds a new ChatHub per call, yet logins made through one are seen by another, so hub
 * state outlives a single instance. Every connection and user id carries its own prefix, so one
 * test's entries never match another test's asserts.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices;
    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Microsoft.AspNet.SignalR;
    using Microsoft.Owin.Cors;

    using Xunit;

    /// <summary>
    /// 325 CollaborationServices. The chat, conference and notification operations read chats and
    /// users from the database and wait for it.
    /// </summary>
    public class CollaborationServicesTests
    {
        /// <summary>
        /// Joined with a class name, such as "MessengerService", to form the full type name that
        /// ExecuteCommand resolves.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.";

        [Fact]
        public void TheMessengerAnswersFromTheServicesSettings()
        {
            // The endpoint information is process-wide, so the old value is kept and restored in
            // finally for the tests that run later.
            var previous = CurrentEndpoint.CurrentEndpointInformation;
            // The two flags get opposite values, so a query that read the other flag would fail
            // one of the asserts.
            CurrentEndpoint.CurrentEndpointInformation = new EndpointInformation { AreCollaborationFeaturesDisabled = true, IsSignalRServerEnabled = false };
            try
            {
                // 107's application service asks these before it shows the messenger
                var disabled = Assert.IsType<ResultViewData>(ModelServiceFactory.ExecuteCommand(null, Services + "MessengerService", "QueryAreCollaborationFeaturesDisabled", null, new ViewData[0], new List<Filter>()));
                var signalR = Assert.IsType<ResultViewData>(ModelServiceFactory.ExecuteCommand(null, Services + "MessengerService", "QueryIsSignalRServerEnabled", null, new ViewData[0], new List<Filter>()));

                Assert.True(disabled.BooleanResult);
                Assert.False(signalR.BooleanResult);
            }
            finally
            {
                CurrentEndpoint.CurrentEndpointInformation = previous;
            }
        }

        [Fact]
        public void OnlyAChatIsExported()
        {
            // 192's export dialog sends this id and operation with the chat as context
            var error = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null, Services + "ExportChatService", "ExportChatAsText", new object(), new ViewData[0], new List<Filter>()));

            // The context passed is a plain object, not a Chat, and the error message must name
            // the type it expected.
            Assert.Contains("type Chat", error.Message);
        }

        [Fact]
        public void AMessageReachesTheReceiversConnectionsButNotTheOneItWasWrittenOn()
        {
            // Two connections log in as the same receiver, so the message has more than one place
            // to go.
            var clients = new RecordingClients();
            Hub(clients, "msg-b1").Login("msg-receiver");
            Hub(clients, "msg-b2").Login("msg-receiver");

            // ConnectionId names the connection the message was written on. For "msg-receiver" on
            // msg-b1 and msg-b2, only msg-b1 receives "hello".
            var sent = Hub(clients, "msg-server").SendMessage(new SendMessageData { ReceiverId = "msg-receiver", ConnectionId = "msg-b2", Content = "hello" });

            Assert.True(sent);
            Assert.Contains("msg-b1 ReceiveMessage hello", clients.Calls);
            Assert.DoesNotContain("msg-b2 ReceiveMessage hello", clients.Calls);
            // A receiver with no logged-in connection makes SendMessage return false.
            Assert.False(Hub(clients, "msg-server").SendMessage(new SendMessageData { ReceiverId = "msg-nobody", ConnectionId = "msg-server" }));
        }

        [Fact]
        public void OthersLearnThatAUserWentOfflineOnlyWhenHisLastConnectionCloses()
        {
            var clients = new RecordingClients();
            Hub(clients, "presence-a").Login("presence-watcher");
            Hub(clients, "presence-b1").Login("presence-user");
            Hub(clients, "presence-b2").Login("presence-user");

            // OnDisconnected returns a task, and Wait lets its client calls land in Calls before
            // the asserts read it.
            Hub(clients, "presence-b1").OnDisconnected(true).Wait();
            Assert.DoesNotContain("presence-a UserDisconnected presence-user", clients.Calls);
            Assert.True(Hub(clients, "presence-a").IsUserConnected("presence-user"));

            // Only now is the user's last connection gone, so the watcher gets UserDisconnected
            // and the user reads as offline.
            Hub(clients, "presence-b2").OnDisconnected(true).Wait();
            Assert.Contains("presence-a UserDisconnected presence-user", clients.Calls);
            Assert.False(Hub(clients, "presence-a").IsUserConnected("presence-user"));
        }

        [Fact]
        public void TheSignalRServerRunsBetweenServiceStartAndStop_NotWhenCollaborationIsOff()
        {
            var extension = new SignalRServiceStarterExtension();
            var endpoint = new EndpointInformation { SignalRAddress = "http://localhost:8089/", IsSignalRServerEnabled = true };

            // Start-up sets the static SignalR instance, and stop clears it back to null.
            extension.OnServiceStartUp(endpoint);
            Assert.NotNull(SignalRService.SignalR);
            extension.OnServiceStop(endpoint);
            Assert.Null(SignalRService.SignalR);

            // With collaboration disabled, start-up leaves SignalR null even though
            // IsSignalRServerEnabled is still true.
            endpoint.AreCollaborationFeaturesDisabled = true;
            extension.OnServiceStartUp(endpoint);
            Assert.Null(SignalRService.SignalR);
        }

        // The hubs' clients are .NET SignalR clients, so the server takes no calls from other
        // origins' pages, nor JSONP ones.
        [Fact]
        public void TheSignalRServerAllowsNoOtherOriginAndNoJsonp()
        {
            var extension = new SignalRServiceStarterExtension();
            var endpoint = new EndpointInformation { SignalRAddress = "http://localhost:8089/", IsSignalRServerEnabled = true };

            extension.OnServiceStartUp(endpoint);
            try
            {
                // Reflection reads the private _middleware field, so renaming that field breaks
                // this test rather than the server.
                var middleware = (IEnumerable<object>)SignalRService.SignalR.GetType().GetField("_middleware", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SignalRService.SignalR);
                // Passes when no CorsOptions entry allows any origin, and also when no CorsOptions
                // entry is present.
                Assert.DoesNotContain(middleware.OfType<CorsOptions>(), options => options.AllowAnyOrigin);
                // Single throws unless exactly one HubConfiguration is registered.
                Assert.False(middleware.OfType<HubConfiguration>().Single().EnableJSONP);
            }
            finally
            {
                // Stopping in finally keeps a failed assert from leaving the static server running
                // for later tests.
                extension.OnServiceStop(endpoint);
            }
        }

        /// <summary>
        /// A hub whose caller is the given connection and whose client calls are recorded.
        /// </summary>
        private static ChatHub Hub(RecordingClients clients, string connectionId)
        {
            return new ChatHub { Clients = clients, Context = new HubCallerContext(connectionId) };
        }

        /// <summary>Records each call on a connection's client as "connection method arguments".</summary>
        private sealed class RecordingClients : IHubCallerConnectionContext<IClient>
        {
            /// <summary>
            /// Shared by every proxy this instance hands out, so calls to different connections go
            /// into one list, in call order.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public IClient Client(string connectionId)
            {
                // A fresh proxy on each call. The shared list is what keeps the record.
                return (IClient)new Recorder(connectionId, Calls).GetTransparentProxy();
            }

            private sealed class Recorder : RealProxy
            {
                private readonly string _connectionId;
                private readonly List<string> _calls;

                public Recorder(string connectionId, List<string> calls) : base(typeof(IClient))
                {
                    _connectionId = connectionId;
                    _calls = calls;
                }

                public override IMessage Invoke(IMessage msg)
                {
                    var call = (IMethodCallMessage)msg;
                    // SendMessageData is reduced to its Content, so an entry reads "msg-b1
                    // ReceiveMessage hello".
                    var arguments = call.Args.Select(a => a is SendMessageData ? ((SendMessageData)a).Content : a);
                    _calls.Add(string.Join(" ", new object[] { _connectionId, call.MethodName }.Concat(arguments)));
                    // Each recorded call returns null with no out arguments, which is enough for
                    // client methods whose results the hub does not use.
                    return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                }
            }
        }
    }
}
