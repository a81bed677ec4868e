using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Xunit;

namespace ProductlineServer.Tests
{
    public class ProductlineServerTests
    {
        // The server's own build output, where its configuration and component folders are laid out:
        // <root>/065_…/bin/<Configuration>/net48 beside <root>/tests/ProductlineServer.Tests/bin/<Configuration>/net48.
        private static readonly string ServerDirectory = GetServerDirectory();

        private static string GetServerDirectory()
        {
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(typeof(ProductlineServerTests).Assembly.Location));
            var root = testDirectory.Parent.Parent.Parent.Parent.Parent;
            return Path.Combine(root.FullName, "065_IxtevoObjectifComponentsServiceC", "bin", testDirectory.Parent.Name, testDirectory.Name);
        }

        // Started as the README says: mono-service runs ServiceRunner.Main in the server's folder, and
        // ServiceBase.Run calls OnStart. The server diagnostics are logged once the start is through.
        [Fact]
        public void ServiceOpensItsStarterHostAndRefusedALicenceStartsNoServiceHost()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock");
            string monoService = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "mono-service.exe");
            var startInfo = new ProcessStartInfo("mono", $"\"{monoService}\" \"-l:{lockFile}\" \"-d:{ServerDirectory}\" ProductlineServer.exe")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            var log = new StringBuilder();
            var started = new ManualResetEventSlim();

            using (var process = new Process { StartInfo = startInfo })
            {
                process.OutputDataReceived += (sender, line) =>
                {
                    if (line.Data == null) return;
                    lock (log) log.AppendLine(line.Data);
                    if (line.Data.StartsWith("RunningServiceHosts:")) started.Set();
                };
                process.Start();
                process.BeginOutputReadLine();
                try
                {
                    started.Wait(TimeSpan.FromSeconds(90));
                }
                finally
                {
                    process.Kill();
                    process.WaitForExit();
                    File.Delete(lockFile);
                }
            }

            string output;
            lock (log) output = log.ToString();
            // Logged only after the starter pipe host has opened.
            Assert.Contains("Starting deployment service.", output);
            Assert.Contains("No licence for firm code", output);
            Assert.Contains("CheckLicenseExtension - No valid license found", output);
            Assert.Contains("RunningServiceHosts: 0", output);
        }

        // Behind the licence a service host's domain registers the components: the definition
        // generator looks for the component definition readers where the server's settings point.
        [Fact]
        public void ComponentsAreFoundInTheFoldersTheSettingsName()
        {
            string[] found = null;
            InServerDomain(server => found = server.FindComponentDefinitions());

            var componentFolders = Directory.GetDirectories(Path.Combine(ServerDirectory, "Objectif", "Components"));
            foreach (string component in componentFolders.Select(Path.GetFileName))
            {
                Assert.Single(found, f => f.StartsWith(component + "|Objectif/Components/" + component + "|"));
            }
            Assert.Contains("CoreComponent|Objectif/Components/CoreComponent|True", found);
            Assert.Contains("GoalComponent|Objectif/Components/GoalComponent|False", found);
        }

        // The build lays the server's parts out in its folder; what the server finds there as its
        // start does: the service extensions (070's task manager beside the server, 325's SignalR
        // starter in the collaboration component), a model service by the id its clients send (075,
        // 107, 293 and 316 name the requirement drag-drop service) and the revision wrapper a
        // wrapper is read through at a baseline.
        [Fact]
        public void ServerPartsAreFoundWhereTheLayoutPutsThem()
        {
            InServerDomain(server =>
            {
                string[] extensions = server.LoadServiceExtensions();

                Assert.Single(extensions, "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.ObjectifTaskManagerExtension");
                Assert.Single(extensions, "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.SignalRServices.SignalRServiceStarterExtension");
                Assert.Single(extensions, "Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension.CheckLicenseExtension");
                Assert.Equal("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService",
                    server.GetModelServiceTypeName("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService"));
                Assert.Equal("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.RequirementClassDiagramNodeRevision",
                    server.GetRevisionWrapperTypeName("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"));
            });
        }

        // As mono-service sets up the server's domain: the folder, without a closing separator.
        private static void InServerDomain(Action<ServerDomain> run)
        {
            var setup = new AppDomainSetup
            {
                ApplicationBase = ServerDirectory,
                ConfigurationFile = Path.Combine(ServerDirectory, "ProductlineServer.exe.config")
            };
            AppDomain domain = AppDomain.CreateDomain("ProductlineServer", null, setup);
            try
            {
                run((ServerDomain)domain.CreateInstanceFromAndUnwrap(typeof(ServerDomain).Assembly.Location, typeof(ServerDomain).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    public class ServerDomain : MarshalByRefObject
    {
        // Name, relative path and core flag of each component definition the generator collects.
        public string[] FindComponentDefinitions()
        {
            // As ServiceRunner.Main and each service domain begin.
            new AssemblyLoaderInitializer().InitializeAssemblyLoader();

            Type generatorType = Type.GetType("Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionGenerator, ComponentDefinitionGenerator", true);
            object generator = Activator.CreateInstance(generatorType, true);
            var infos = (IEnumerable)generatorType.GetField("ComponentDefinitionInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(generator);

            return infos.Cast<object>().Select(info =>
            {
                var document = (XDocument)Get(info, "ComponentDefinitionXmlDoc");
                var path = (string)Get(info, "ComponentRelativePath");
                return $"{document.Root.Attribute("Name").Value}|{path}|{AssemblyReader.IsCoreComponent(path)}";
            }).ToArray();
        }

        // The extensions the server's extension manager loads at the start (ServiceExtensionManager.Init).
        public string[] LoadServiceExtensions()
        {
            new AssemblyLoaderInitializer().InitializeAssemblyLoader();

            Type manager = typeof(AssemblyLoaderInitializer).Assembly.GetType("Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension.ServiceExtensionManager", true);
            manager.GetMethod("Init", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            var loaded = (IEnumerable)manager.GetField("_loadedServiceExtensions", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return loaded.Cast<object>().Select(extension => extension.GetType().FullName).ToArray();
        }

        public string GetModelServiceTypeName(string serviceId)
        {
            IModelService service;
            return ModelServiceFactory.TryGetModelService(null, serviceId, out service) ? service.GetType().FullName : null;
        }

        public string GetRevisionWrapperTypeName(string wrapperTypeFullName)
        {
            EntityWrapperInformation wrapper;
            return EntityServiceBase.TryGetEntityWrapperTypeInformation(wrapperTypeFullName, out wrapper)
                ? EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(wrapper.WrapperType)?.FullName : null;
        }

        private static object Get(object info, string property)
        {
            return info.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(info);
        }
    }
}
