/*
 * Wraps a RIA web service client bound to an endpoint's Windows-authentication address. The
 * constructor creates the client, and CheckForService probes it. MoveProjectsToPresent logs on by
 * running the activity scheduler's MoveProjectsToPresent operation and keeps the returned session.
 * It then calls Logoff, which releases that session's locks on all elements but files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaWebServiceClient;
using RiaService = Ixtevo.RiaFramework.RiaWebServiceClient.RiaService;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
	internal class ServiceManagerRiaWebServiceClient
	{
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ServiceManagerRiaWebServiceClient));

		private readonly IRiaService _riaWebServiceClient;
		private SessionInfo _sessionInfo;
		private readonly EndpointInformation _endpointInformation;

		private const string ACTIVITY_SERVICE_ID = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
		private const string MOVE_PROJECTS_TO_PRESENT_OPERATION_ID = "MoveProjectsToPresent";

		internal ServiceManagerRiaWebServiceClient(EndpointInformation endpointInformation)
		{
			try
			{
				_endpointInformation = endpointInformation;

				_logger.InfoFormat("new RiaWebServiceClient: ProductName={0}; ProductVersion={1}, Adress={2}", ProductInfo.ProductName, ProductInfo.ProductVersion, endpointInformation.BaseAddress + "/windowsAuthentication");

				// If construction fails, the error is only logged and the client field stays null.
				// Later calls then fail, which CheckForService turns into false.
				_riaWebServiceClient = new RiaService(ProductInfo.ProductName, ProductInfo.ProductVersion, "RiaWebServiceWsHttpWithWindowsAuthenticationEndpoint", endpointInformation.BaseAddress + "/windowsAuthentication", AuthenticationType.Windows);
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
			}
		}

		internal bool CheckForService()
		{
			try
			{
				return _riaWebServiceClient.CheckForService();
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
				return false;
			}
		}

		internal void Logoff()
		{
			try
			{
				// Relies on _sessionInfo set by MoveProjectsToPresent. Errors are logged and not
				// rethrown.
				_riaWebServiceClient.ExecuteLogOffClientOperation(_sessionInfo,
					"Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService",
					"UnlockAllElementsButFiles");
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
			}
		}

		internal void MoveProjectsToPresent()
		{
			try
			{
				IList<ServerMessageInfo> serverMessageInfos;
				// The log-on and the operation happen in one call, which fills _sessionInfo for
				// Logoff. Unlike the other methods, failures here are logged and then rethrown to
				// the caller.
				_riaWebServiceClient.ExecuteLogOnClientOperation(ACTIVITY_SERVICE_ID, MOVE_PROJECTS_TO_PRESENT_OPERATION_ID, null, Enumerable.Empty<string>(), out _sessionInfo, out serverMessageInfos);
				_logger.InfoFormat("Logged in with ClientId {0}", _sessionInfo.ClientId);
				Logoff();
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
				throw;
			}
		}
	}
}
