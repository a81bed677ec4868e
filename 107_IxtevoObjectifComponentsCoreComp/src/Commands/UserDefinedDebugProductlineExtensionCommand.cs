/*
 * Debug variant of the user-defined product line extension command. It sends its operation to
 * DebugExtension on the REST API extension service instead of the base service, and it never
 * redirects to another command. QueryDialog loads the execution dialog for the associated
 * extension and titles it with the command text. It attaches a debugging view with service port
 * 3010, debug port 9229 and a local host address. That address is the lowercased fully qualified
 * host name, else the first IPv4 address, else loopback. These ports are the values the start-node
 * command later passes to node.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    public class UserDefinedDebugProductlineExtensionCommand : UserDefinedProductlineExtensionCommand
    {
        private const string DebugExtensionServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionService";
        private const string DebugExtensionOperationId = "DebugExtension";
        
        protected override string ModelServiceId => DebugExtensionServiceId;

        protected override string OperationId => DebugExtensionOperationId;
        
        public UserDefinedDebugProductlineExtensionCommand(EntityId extensionCommandId, EntityId associatedExtensionId)
            : base(extensionCommandId, associatedExtensionId)
        {
        }

        /// <summary>
        /// Always reports no redirection, whatever keys are pressed.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areRedirectionKeysPressed, out IViewModelCommand redirectionCommand)
        {
            redirectionCommand = null;
            return false;
        }

        public override void ExecuteWithRedirection(ViewModel contextViewModel, object contextView, bool areRedirectionKeysPressed)
        {
            // Ignores areRedirectionKeysPressed and always runs InternalExecute directly.
            InternalExecute(contextViewModel, contextView);
        }

        public override ExtensionExecutionDialogModel QueryDialog(ViewModel contextViewModel)
        {
            ExtensionExecutionDialogModel executionDialog = ViewModelService.QueryViewModel<ExtensionExecutionDialogModel>(AssociatedExtensionId, DialogModelQueryDepth);
            executionDialog.Title = GetCommandText();
            executionDialog.DebuggingView = new ExtensionExecutionDebuggingViewModel()
            {
                ExtensionServicePort = 3010,
                ExtensionServiceDebugPort = 9229,
                LocalIpAddress = GetFullyQualifiedDomainName() ?? GetLocalIPAddress()
            };
            // Runs after the initializer has set the ports and the address, so the default URL is
            // read from a fully populated debugging view.
            executionDialog.DebuggingView.ExtensionServiceUrl = executionDialog.DebuggingView.ExtensionServiceDefaultUrl;
            executionDialog.DebuggingView.InitNew(null, executionDialog);
            return executionDialog;
        }

        private string GetFullyQualifiedDomainName()
        {
            string fqdn = null;
            try
            {
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hostName = Dns.GetHostName();
                // With host "pc1" and domain "corp.local" this yields "pc1.corp.local"; a host
                // name that already contains the domain is kept as it is.
                if (!string.IsNullOrEmpty(domainName) && !hostName.Contains(domainName))
                {
                    fqdn = $"{hostName}.{domainName}";
                }
                else
                {
                    fqdn = hostName;
                }
            }
            catch (Exception) { }

            // An exception or an empty result yields null, so QueryDialog's ?? falls back to
            // GetLocalIPAddress.
            if(string.IsNullOrEmpty(fqdn))
            {
                return null;
            }
            else
            {
                // Lowercased, so "PC1.Corp.Local" becomes "pc1.corp.local".
                return fqdn.ToLower();
            }
        }

        private string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return "127.0.0.1";
        }
    }
}
