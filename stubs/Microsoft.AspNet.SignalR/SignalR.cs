// Stand-in for the SignalR server (Microsoft.AspNet.SignalR): the hub base class and the hub
// configuration that the collaboration server names. The server and its transports are not
// rebuilt: no hub is reached from outside, so a hub's Clients and Context stay as a host sets them.
using System.Threading.Tasks;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>The connection a hub method is called on.</summary>
    public class HubCallerContext
    {
        public HubCallerContext(string connectionId)
        {
            ConnectionId = connectionId;
        }

        public string ConnectionId { get; }
    }

    /// <summary>The clients a hub can call, typed by the client interface T.</summary>
    public interface IHubCallerConnectionContext<T>
    {
        /// <summary>The client on one connection.</summary>
        T Client(string connectionId);
    }

    /// <summary>Base of a hub whose clients are called through the interface T.</summary>
    public abstract class Hub<T> where T : class
    {
        public IHubCallerConnectionContext<T> Clients { get; set; }

        public HubCallerContext Context { get; set; }

        /// <summary>Called when a connection of this hub goes away.</summary>
        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }
    }

    /// <summary>Resolves the services of the SignalR server.</summary>
    public interface IDependencyResolver
    {
    }

    /// <summary>The resolver with the server's own services.</summary>
    public class DefaultDependencyResolver : IDependencyResolver
    {
    }

    /// <summary>Settings of the hubs mapped into an OWIN application.</summary>
    public class HubConfiguration
    {
        public IDependencyResolver Resolver { get; set; }

        public bool EnableJSONP { get; set; }
    }
}
