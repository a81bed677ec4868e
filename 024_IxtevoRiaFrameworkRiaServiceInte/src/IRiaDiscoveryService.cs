/*
 * WCF contract whose single operation returns success and passes out the server version, service
 * identifier, base address and which authentication modes are enabled.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;
    using System.ServiceModel;

    using Ixtevo.RiaFramework.RiaViewData;

    [ServiceContract]
    public interface IRiaDiscoveryService
    {
        [OperationContract]
        bool TryGetEndpointInformation(out Version serverVersion, out string serviceIdentifier, out string baseAddress, out bool windowsAuthentication, out bool userNameAuthentication);
    }
}
