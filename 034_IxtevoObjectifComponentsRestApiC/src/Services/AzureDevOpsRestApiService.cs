/*
 * Entry point that owns one AzureRestApiConnection and hands it to project, process and work item
 * services, each created on first access and reused afterward. Create validates the raw URL and
 * token and normalizes the URL before constructing the service.
 */
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Linq;
using System.Net;
using System.Security;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services
{
    public class AzureDevOpsRestApiService
    {
        private AzureRestApiConnection _restApiConnection;

        private AzureDevOpsRestApiProjectService _projectService;
        private AzureDevOpsRestApiProcessService _processService;
        private AzureDevOpsRestApiWorkItemService _workItemService;

        public AzureDevOpsRestApiService(string url, SecureString accessToken)
        {
            // These ServicePointManager settings apply to the whole process, so they affect every
            // HTTP connection in the application; the |= adds TLS 1.2 without removing protocols
            // already enabled.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            _restApiConnection = new AzureRestApiConnection(url, accessToken);
        }

        public AzureDevOpsRestApiProjectService ProjectService
        {
            get { return _projectService ?? (_projectService = new AzureDevOpsRestApiProjectService(_restApiConnection)); }
        }

        public AzureDevOpsRestApiProcessService ProcessService
        {
            get { return _processService ?? (_processService = new AzureDevOpsRestApiProcessService(_restApiConnection)); }
        }

        public AzureDevOpsRestApiWorkItemService WorkItemService
        {
            get { return _workItemService ?? (_workItemService = new AzureDevOpsRestApiWorkItemService(_restApiConnection)); }
        }

        public static AzureDevOpsRestApiService Create(string url, string accessToken)
        {
            // Empty or whitespace input throws an exception whose text is a message key rather
            // than readable text.
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new Exception("_MESSAGE_|AzureDevOpsService_NoServiceUrl");
            }

            if (string.IsNullOrWhiteSpace(accessToken))
            {
                throw new Exception("_MESSAGE_|AzureDevOpsService_NoAuthenticationToken");
            }

            // The plain token is copied character by character into a SecureString, which
            // MakeReadOnly then seals.
            var secureServicePassword = new SecureString();
            accessToken.ToCharArray().ForEach(secureServicePassword.AppendChar);
            secureServicePassword.MakeReadOnly();

            if (!url.Contains("https://"))
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    url = url.Substring("http://".Length);
                }

                url = "https://" + url;
            }

            return new AzureDevOpsRestApiService(url, secureServicePassword);
        }
    }
}
