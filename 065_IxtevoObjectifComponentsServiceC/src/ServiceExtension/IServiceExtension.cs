using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension
{
    /// <summary>
    /// Contract for every extension ServiceExtensionManager discovers; an implementation needs a
    /// public parameterless constructor to be instantiated.
    /// </summary>
    public interface IServiceExtension
    {
        /// <summary>
        /// Raised with output text; the manager logs it prefixed by the sender's Name and Version.
        /// </summary>
        event ServiceExtensionBase.ExtensionOutputEventHandler ExtensionOutputEvent;

        /// <summary>
        /// Name of the service extension
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Description of the service extension
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Author of the service extension
        /// </summary>
        string Author { get; }

        /// <summary>
        /// Version of the service extension
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Priority of the service where the highest priority gets invoked first, the lowest last
        /// </summary>
        int Priority { get; }

        /// <summary>
        ///     This function gets called when the service extension instance is loaded. It doesn't indicate the fully loaded state of the server. Do not use any cast references!
        /// </summary>
        void Initialize();

        /// <summary>
        ///     This function gets called when the service extension manager is loaded. At this point cast references are available
        /// </summary>
        void OnServerStartUp();

        /// <summary>
        ///     This function gets called after the server was started
        /// </summary>
        void OnServerStarted();

        /// <summary>
        ///     This function gets called before the server gets stopped
        /// </summary>
        void OnServerStop();

        /// <summary>
        /// Hooks for a single endpoint. The manager runs them on the thread pool; only the
        /// typed-name calls for start-up and stop wait for the handler and report failure.
        /// </summary>
        void OnServiceStartUp(EndpointInformation endpointInformation);
        void OnServiceStarted(EndpointInformation endpointInformation);
        void OnServiceStop(EndpointInformation endpointInformation);
        void OnServiceStopped(EndpointInformation endpointInformation);
    }
}
