/*
 * Attaches assembly-resolve handlers to whichever AppDomain an instance runs in, and can start a
 * background warm-up of the RIA services. InitializeAssemblyLoader attaches the local
 * version-tolerant ResolveEventHandler for a moment while it wires AssemblyLoader's own handler.
 * It then detaches that local handler and registers the assembly search paths. The class derives
 * from MarshalByRefObject, so an instance created in another AppDomain is reached through a proxy,
 * and AppDomain.CurrentDomain in these methods is that other domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class AssemblyLoaderInitializer : MarshalByRefObject
    {
        private const string LOAD_ASSEMBLIES_ON_DEMAND = "LoadAssembliesOnDemand";

        public void InitializeAssemblyLoader()
        {
            try
            {
                // Attached only for the next call. AssemblyLoader is referenced only inside
                // AppendAssemblyLoaderResolveEventHandler, so its assembly is needed when that
                // method is first compiled, and by then this handler is already attached.
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;

                AppendAssemblyLoaderResolveEventHandler();
            }
            finally
            {
                // Detached in finally, so only AssemblyLoader's handler stays attached. If wiring
                // that handler throws, the search paths below are never added.
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }
            InitAssemblyLoader();
        }

        public static void InitAssemblyLoader()
        {
            AssemblyLoader.AppendAssemblyPaths(new List<string>
                                                   {
                                                       "3rdPartyAssemblyPaths"
                                                   });

            AssemblyLoader.AppendAssemblyPathsFromAvailableComponents();
        }

        public void AppendAssemblyLoaderResolveEventHandler()
        {
            // add ResolveEventHandler for Assembly Version Handling
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        public static System.Reflection.Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            // Get name of assembly we want to know about
            var expectedAssemblyName = new System.Reflection.AssemblyName(args.Name);

            // Loads by simple name only, dropping the requested version, culture and token; the
            // version that is found is then checked below.
            var currentAssembly = System.Reflection.Assembly.Load(expectedAssemblyName.Name);

            if (currentAssembly == null)
            {
                return null;
            }

            var currentAssemblyName = new System.Reflection.AssemblyName(currentAssembly.FullName);

            var expectedPublicKeyToken = expectedAssemblyName.GetPublicKeyToken();
            var currentPublicKeyToken = currentAssemblyName.GetPublicKeyToken();

            // prepare for a simple comparison - same main version, same culture, same key
            if ((currentAssemblyName.Version.Major == expectedAssemblyName.Version.Major)
                && (currentAssemblyName.Version.Minor == expectedAssemblyName.Version.Minor)
                && (currentAssemblyName.Version > expectedAssemblyName.Version)
                && (currentAssemblyName.CultureInfo.Equals(expectedAssemblyName.CultureInfo))
                && (expectedPublicKeyToken.Length == currentPublicKeyToken.Length))
            {
                // looks like a equivalent alternative - what a nice duck-typed assembly!
                return currentAssembly;
            }
            return null;
        }

        public void StartForceInitialize()
        {
            // A background thread does not keep the process alive at exit, and the caller returns
            // at once.
            var thread = new Thread(ForceInitialize) {IsBackground = true};

            thread.Start();
        }

        private void ForceInitialize()
        {
            try
            {
                // A missing key or any read error keeps "false", so initialization runs unless the
                // setting is exactly the lowercase string "true".
                var loadAssembliesOnDemand = "false";
                var appSettingsReader = new System.Configuration.AppSettingsReader();
                try
                {
                    loadAssembliesOnDemand =
                        (string) appSettingsReader.GetValue(LOAD_ASSEMBLIES_ON_DEMAND, typeof (string));
                }
                catch (Exception)
                {
                }

                if (loadAssembliesOnDemand != "true")
                {
                    // Runs sequentially on this thread: if the first call fails, the second is
                    // skipped and the error goes to the trace and the console.
                    RiaService.ForceInitialize();
                    RiaDiagramService.ForceInitialize();
                    Console.WriteLine("Initialization done.");
                }
            }
            catch (ThreadAbortException)
            {
                // If service is shutting down, thread is aborted.
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                Console.WriteLine("Error");
                Console.WriteLine(ex);
            }
        }
    }
}
