/*
 * Forwards password-reset requests and failed-login records to an IUserCredentialService that the
 * static Init installs once and that every instance shares. For web clients, the failed-login
 * record is first stamped with the caller's remote IP address, taken from the current WCF
 * operation context. Any exception raised while recording is passed to RiaWebService.LogException
 * and not returned to the caller.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.RiaFramework.RiaWebService
{
  /// <summary>
  /// 1048_576 is 1,048,576 (2^20) items. Multiple concurrency lets calls run in parallel, so the
  /// shared static instance can be called from several threads at once.
  /// </summary>
  [ServiceBehavior(MaxItemsInObjectGraph = 1048_576, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
  public class RiaUserCredentialService : IRiaUserCredentialService
  {
    public static void Init(IUserCredentialService userServiceInstance)
    {
      _userCredentialServiceInstance = userServiceInstance;
    }

    public bool RequestPasswordReset(string login)
    {
      // Without Init, the request reports false and makes no call.
      return (_userCredentialServiceInstance == null) ? false : _userCredentialServiceInstance.RequestPasswordReset(login);
    }

    public void LogFailedLoginAttempt(string login, ConnectedApplicationClientInfo connectedApplicationClientInfo, long loginAttemptId)
    {
      try
      {
        // Only web clients get their IpAddress overwritten; other client types keep the value they
        // sent, and a null info object is passed through unchanged.
        if((connectedApplicationClientInfo != null) &&
          (connectedApplicationClientInfo.ConnectedApplicationClientType == ConnectedApplicationClientType.WebClient))
        {
          OperationContext context = OperationContext.Current;
          MessageProperties properties = context.IncomingMessageProperties;
          RemoteEndpointMessageProperty endpointProperty = properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
          connectedApplicationClientInfo.IpAddress = endpointProperty.Address;
        }
        _userCredentialServiceInstance.LogFailedLoginAttempt(login, connectedApplicationClientInfo, loginAttemptId);
      }
      catch(Exception exception)
      {
        // The exception is swallowed here. Whether it is written depends on the
        // LogServiceExceptions app setting that LogException reads.
        RiaWebService.LogException(exception);
      }
    }

    private static IUserCredentialService _userCredentialServiceInstance = null;
  }
}
