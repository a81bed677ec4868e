using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    /// <summary>
    /// Endpoint behavior that lets the client read faults up to the given size in bytes (the WCF
    /// default of 64 KB cuts larger faults off and turns them into communication errors).
    /// </summary>
    public class MaxFaultSizeBehavior : IEndpointBehavior
    {
        private readonly int _size;

        public MaxFaultSizeBehavior(int size)
        {
            _size = size;
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MaxFaultSize = _size;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
