/*
 * WCF contract keyed by login that either requests a password reset and reports success, or logs a
 * failed login with client info and an attempt id.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System.ServiceModel;

    using Ixtevo.RiaFramework.RiaViewData;

    [ServiceContract]
    public interface IRiaUserCredentialService
    {
        [OperationContract]
        bool RequestPasswordReset(string login);

        [OperationContract]
        void LogFailedLoginAttempt(string login, ConnectedApplicationClientInfo connectedApplicationClientInfo, long loginAttemptId);
    }
}
