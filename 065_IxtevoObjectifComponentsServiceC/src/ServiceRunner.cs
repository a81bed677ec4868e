/*
 * Entry point of the service executable: it attaches assembly resolution in the default domain,
 * then configures log4net and localization. It then runs ProductlineService under the service
 * control manager, blocking in ServiceBase.Run until the service stops. The service name combines
 * the executable's file name with its product major and minor version.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using log4net;
using log4net.Config;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class ServiceRunner
    {
        public const String DebuggingServiceName = "ixteVo Productline Debugging Service";

        public static void Main(String[] args)
        {
            var assemblyLoaderInitializer = new AssemblyLoaderInitializer();
            // Runs before StartService is first called, so the assemblies StartService needs are
            // loaded after the resolve handlers exist.
            assemblyLoaderInitializer.InitializeAssemblyLoader();

            StartService();
        }


        private static void StartService()
        {
            XmlConfigurator.Configure();
            var logger = LogManager.GetLogger(typeof (ServiceRunner));

            logger.Info("Starting service.");

            LocalizationManager.Instance = new LocalizationManager();

            string serviceName = BuildServiceName();
            var service = new ProductlineService {ServiceName = serviceName};

            ServiceBase.Run(service);

            logger.Info("Service stopped.");
        }

        internal static string BuildServiceName()
        {
            string executingAssemblyLocation = Assembly.GetExecutingAssembly().Location;
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(executingAssemblyLocation);
            // Example: Server.exe with product version 5.2 gives "Server 5.2".
            return String.Format("{0} {1}.{2}", fileName, fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
        }
    }
}
