/*
 * Hosts ServiceStarterService on a local named pipe. The address is built from the company name
 * constant and the assembly's product name and major.minor product version, and the host exposes a
 * request endpoint and a duplex endpoint.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using CONST = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild.SETTINGS;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    internal class ServiceStarterServiceHost
    {
        private ServiceHost _serviceHost;

        public void Start()
        {
            Type serviceType = typeof(ServiceStarterService);
            string companyName = CONST.COMPANY_NAME;
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string productName = version.ProductName;
            Uri baseAddress = new Uri(string.Format("net.pipe://localhost/{0}/{1}/{2}.{3}/ServiceStarter", companyName, productName, version.ProductMajorPart, version.ProductMinorPart));
            _serviceHost = new ServiceHost(serviceType, baseAddress);
            _serviceHost.AddServiceEndpoint(typeof(IServiceStarterService), new NetNamedPipeBinding(), "Pipe");
            _serviceHost.AddServiceEndpoint(typeof(IServiceStarterDuplexService), new NetNamedPipeBinding(), "PipeReverse");
            _serviceHost.Open();
        }

        public void Stop()
        {
            // Start must have run first; otherwise the host field is null and this throws.
            _serviceHost.Close();
        }
    }
}
