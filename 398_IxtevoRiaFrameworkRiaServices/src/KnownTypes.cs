namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaAssemblyService;

    using log4net;

    /// <summary>
    /// The exported types of the application's and the components' assemblies, read once through
    /// the assembly reader; the services of this part find their implementations, wrappers and
    /// view-data services among them.
    /// </summary>
    internal static class KnownTypes
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(KnownTypes));

        private static readonly Lazy<List<Type>> _exportedTypes = new Lazy<List<Type>>(ReadExportedTypes);

        public static IEnumerable<Type> ExportedTypes
        {
            get { return _exportedTypes.Value; }
        }

        /// <summary>
        /// The public classes that can be created and are assignable to the given type.
        /// </summary>
        public static IEnumerable<Type> GetImplementations(Type baseType)
        {
            return ExportedTypes.Where(t => IsImplementation(t, baseType));
        }

        /// <summary>
        /// A type whose base types can't be loaded (e.g. WPF types where the runtime has no WPF)
        /// is no implementation of anything the host can use.
        /// </summary>
        private static bool IsImplementation(Type type, Type baseType)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && baseType.IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
            catch (System.IO.FileNotFoundException)
            {
                return false;
            }
        }

        private static List<Type> ReadExportedTypes()
        {
            var assemblies = new HashSet<Assembly>();
            try
            {
                foreach (var assemblyInfo in AssemblyReader.GetAssemblies(new Type[0],
                    AssemblySearchOption.ApplicationDirectory,
                    AssemblySearchOption.ApplicationSubDirectories,
                    AssemblySearchOption.ComponentsDirectories,
                    AssemblySearchOption.ExtensionsDirectories))
                {
                    assemblies.Add(assemblyInfo.Assembly);
                }
            }
            catch (Exception e)
            {
                _logger.Error("Reading the application's assemblies failed.", e);
            }

            // The assemblies already loaded count as well, so a host that loads its parts itself
            // finds them too.
            foreach (var loaded in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                assemblies.Add(loaded);
            }

            var types = new List<Type>();
            foreach (var assembly in assemblies.Distinct())
            {
                try
                {
                    types.AddRange(assembly.GetExportedTypes());
                }
                catch (ReflectionTypeLoadException e)
                {
                    types.AddRange(e.Types.Where(t => t != null && t.IsPublic));
                }
                catch (Exception e)
                {
                    _logger.Debug(string.Format("Types of {0} not read: {1}", assembly.FullName, e.Message));
                }
            }
            return types.Distinct().ToList();
        }
    }
}
