/*
 * Connects the process to its own SignalR address when the current endpoint enables SignalR and
 * collaboration. If WebRTC is enabled too, it then points the video-conference WebSocket client at
 * the signalling server. Connect is not awaited, so Initialize returns while the connection is
 * still starting, and start failures end up only in SignalRService's log.
 */
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public sealed class SignalRServiceInitializer : IComponentInitializer
    {
        public void Initialize()
        {
            if (!ServerExtensions.CurrentEndpoint.IsSignalRServerEnabled ||
                string.IsNullOrEmpty(ServerExtensions.CurrentEndpoint.SignalRAddress) ||
                ServerExtensions.CurrentEndpoint.AreCollaborationFeaturesDisabled)
            {
                return;
            }

            SignalRService.Connect(ServerExtensions.CurrentEndpoint.SignalRAddress);
            
            if (!ServerExtensions.CurrentEndpoint.IsWebRTCServerEnabled)
            {
                return;
            }

            var webrtcSignalingServerUrl = $"{ServerExtensions.CurrentEndpoint.WebRTCServerUrl}:{ServerExtensions.CurrentEndpoint.WebRTCServerPort}?isSignalRServer=True";
            var r = new Regex(Regex.Escape("https"));
            webrtcSignalingServerUrl = r.Replace(webrtcSignalingServerUrl, "wss", 1);
            //Set up WebSocketClient to brideg SignalR and WebRTCSignalingServer
            if (ServerExtensions.CurrentEndpoint.IsWebRTCServerEnabled)
            {
                VideoConferenceWebSocketClient.SetUpWebSocketClient(webrtcSignalingServerUrl);
            }

        }
    }
}
