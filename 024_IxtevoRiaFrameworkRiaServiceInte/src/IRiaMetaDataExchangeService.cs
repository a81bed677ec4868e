/*
 * WCF contract with one Try-style operation that passes out the server version.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;
    using System.ServiceModel;

    [ServiceContract]
    public interface IRiaMetaDataExchangeService
    {
        [OperationContract]
        bool TryGetServerVersion(out Version serverVersion);
    }
}
