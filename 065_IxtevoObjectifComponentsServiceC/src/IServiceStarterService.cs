/*
 * Declares the WCF contracts for starting and stopping services by string identifier, launching
 * and stopping endpoint-based servers, listing running web services and checking the connection.
 * The duplex contract pairs these operations with a callback interface whose one-way operations
 * report service start, stop and exception events back to the client. The non-duplex contract
 * exposes only the identifier-based start/stop, listing and connection check, under the same
 * namespace.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    /// <summary>
    /// With SessionMode.Required and a CallbackContract, WCF only hosts this contract on a binding
    /// that supports both sessions and duplex communication; otherwise opening the host fails.
    /// </summary>
    [ServiceContract(
       Namespace = "http://ixtevo.de/ServiceStarterService",
       CallbackContract = typeof(IServiceStarterServiceCallback),
       SessionMode = SessionMode.Required)]
    public interface IServiceStarterDuplexService
    {
        [OperationContract()]
        void StartService(string serviceIdentifier);
        [OperationContract()]
        void StopService(string serviceIdentifier);

        [OperationContract()]
        bool StartNodeJsForCollaboration(EndpointInformation endpointInformation);

        [OperationContract()]
        bool StartNodeJsForExtensions(EndpointInformation endpointInformation);

        [OperationContract()]
        bool StartSignalRServer(EndpointInformation endpointInformation);

        [OperationContract()]
        bool StopSignalRServer(EndpointInformation endpointInformation);

        [OperationContract()]
        IEnumerable<string> GetRunningWebServices();

        [OperationContract()]
        bool CheckConnection();

        [OperationContract()]
        bool Subscribe();

        [OperationContract()]
        bool Unsubscribe();
    }

    /// <summary>
    /// Having no CallbackContract, this contract can use any session-capable binding, including
    /// non-duplex ones.
    /// </summary>
    [ServiceContract(
       Namespace = "http://ixtevo.de/ServiceStarterService",
       SessionMode = SessionMode.Required)]
    public interface IServiceStarterService
    {
        [OperationContract()]
        void StartService(string serviceIdentifier);
        [OperationContract()]
        void StopService(string serviceIdentifier);
        [OperationContract()]
        IEnumerable<string> GetRunningWebServices();
        [OperationContract()]
        bool CheckConnection();
    }

    public interface IServiceStarterServiceCallback
    {
        /// <summary>
        /// IsOneWay lets the service send a notification without waiting for the client to handle
        /// it; WCF requires one-way operations to return void.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnServiceStarted(string serviceIdentifier);

        [OperationContract(IsOneWay = true)]
        void OnServiceStopped(string serviceIdentifier);

        [OperationContract(IsOneWay = true)]
        void OnServiceException(string serviceIdentifier, string exceptionMessage);
    }
}
