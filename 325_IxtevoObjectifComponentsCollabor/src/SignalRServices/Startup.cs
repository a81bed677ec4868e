/*
 * Configures the OWIN pipeline for the hosted SignalR server: cross-origin requests are allowed
 * from any origin, and hubs, with JSONP enabled, are mapped at the default /signalr path.
 */
using System.Diagnostics;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Owin;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices
{
    class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            Trace.Listeners.Remove("HostingTraceListener");
            app.UseCors(CorsOptions.AllowAll);
            app.MapSignalR(new HubConfiguration()
            {
                Resolver = new DefaultDependencyResolver(),
                EnableJSONP = true
            });
        }
    }
}
