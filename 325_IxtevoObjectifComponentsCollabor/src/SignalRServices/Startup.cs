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
            // The hubs' clients are the .NET SignalR clients of the client and the server, not
            // browser pages, so no other origin is allowed and JSONP stays off.
            app.UseCors(new CorsOptions());
            app.MapSignalR(new HubConfiguration()
            {
                Resolver = new DefaultDependencyResolver(),
                EnableJSONP = false
            });
        }
    }
}
