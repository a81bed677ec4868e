/*
 * Lets assemblies be loaded from the RiaFramework binary folder under a given base directory, so
 * that the AssemblyLoader type from that framework can be reached. AttachResolveHandler stores the
 * base directory and attaches the local resolver only while InitAssemblyLoader subscribes
 * AssemblyLoader's own resolver, then removes it, so afterwards only AssemblyLoader's handler
 * stays on the AppDomain.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseSchemaGenerator
{
    using System;
    using System.IO;
    using System.Reflection;
    using Ixtevo.RiaFramework.RiaAssemblyService;

    internal class AssemblyLoaderInitializer
    {
        /// <summary>
        /// Shared by every resolve call and set by AttachResolveHandler before the handler is
        /// attached.
        /// </summary>
        private static string _baseDirectory;

        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);

            string frameworkFolder = Path.Combine(_baseDirectory, @"Frameworks\RiaFramework\Bin");
            string assemblyPath = string.Format("{0}\\{1}.dll", frameworkFolder, name.Name);

            if (!File.Exists(assemblyPath))
            {
                return null;
            }

            Assembly assemblyFromDll = Assembly.LoadFrom(assemblyPath);
            
            return assemblyFromDll;
        }

        /// <summary>
        /// AssemblyLoader is referenced only here, so its assembly is resolved when this method is
        /// compiled and run, which happens after the local handler is attached.
        /// </summary>
        private static void InitAssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyLoader.ResolveEventHandler;
        }

        public static void AttachResolveHandler()
        {
            AttachResolveHandler(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
        }

        public static void AttachResolveHandler(string baseDirectory)
        {
            if (baseDirectory == null)
            {
                throw new ArgumentNullException("baseDirectory");
            }

            _baseDirectory = baseDirectory;
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += ResolveEventHandler;
                InitAssemblyLoader();
            }
            catch (Exception ex)
            {
                throw new Exception("Init AssemblyLoader failed.", ex);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= ResolveEventHandler;
            }
        }
    }
}
