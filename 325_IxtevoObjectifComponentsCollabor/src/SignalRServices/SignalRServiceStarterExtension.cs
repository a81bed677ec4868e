/*
 * Hosts the SignalR server in-process. On service start it launches an OWIN web app configured by
 * Startup on the endpoint's SignalR address and keeps the returned handle in
 * SignalRService.SignalR. On service stop it disposes that handle. The same SignalR and
 * collaboration checks used by the client side decide whether anything is hosted.
 */
using log4net;
using Microsoft.Owin.Hosting;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    public sealed class SignalRServiceStarterExtension : ServiceExtensionBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SignalRServiceStarterExtension));
        public override int Priority => int.MaxValue;

        public override void Initialize()
        {
            try
            {
                _logger.Info("Initialize Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServive.SignalRServiceStarterExtension");
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        public override void OnServiceStartUp(ServerExtensions.EndpointInformation endpointInformation)
        {
            if(string.IsNullOrEmpty(endpointInformation.SignalRAddress) || endpointInformation.AreCollaborationFeaturesDisabled ||
                !endpointInformation.IsSignalRServerEnabled)
            {
                return;
            }
            try
            {
                // Any host left from an earlier start is disposed first, so a restart does not try
                // to bind the same address a second time.
                if (SignalRService.SignalR != null)
                {
                    CloseSignalRServer();
                }
                // WebApp.Start runs Startup.Configuration and begins listening; any failure here
                // is logged and then rethrown to the caller of the start-up hook.
                SignalRService.SignalR = WebApp.Start<Startup>(endpointInformation.SignalRAddress);
                Console.WriteLine("SignalR service listening on '{0}'.", endpointInformation.SignalRAddress);
            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Disposes and clears the host regardless of the endpoint's settings, and does nothing
        /// when no host is running.
        /// </summary>
        public override void OnServiceStop(ServerExtensions.EndpointInformation endpointInformation)
        {
            if (SignalRService.SignalR != null)
            {
                CloseSignalRServer();
                return;
            }
        }
        
        private void CloseSignalRServer()
        {
            SignalRService.SignalR.Dispose();
            SignalRService.SignalR = null;
        }

    }
}
