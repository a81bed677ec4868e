using System;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Ixtevo.RiaFramework.RiaAssemblyService
{
    internal class ProductConditions
    {
        /// <summary>
        /// Runs once per AppDomain before any instance exists, so the static directory names are
        /// set before the constructor reads config paths against them.
        /// </summary>
        static ProductConditions()
        {
            string relativeAppPath = String.Empty;
            try
            {
                relativeAppPath = ConfigurationManager.AppSettings["RelativeApplicationPath"];
            }
            catch { }

            // BaseDirectoryFullName is only defaulted when still empty, so a value assigned
            // earlier keeps precedence over the AppDomain base.
            if (String.IsNullOrEmpty(BaseDirectoryFullName))
            {
                BaseDirectoryFullName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            }
            // An empty or missing RelativeApplicationPath leaves the base directory unchanged; a
            // failing config read is swallowed and treated the same way.
            if (!string.IsNullOrEmpty(relativeAppPath))
            {
                BaseDirectoryFullName = Path.Combine(BaseDirectoryFullName, relativeAppPath);
            }
            // Both folders are derived after the relative path is applied, e.g. base "C:\App" and
            // relative "Web" give "C:\App\Web\Extensions".
            FrameworksDirectoryFullName = Path.Combine(BaseDirectoryFullName, "Frameworks");
            ExtensionsDirectoryFullName = Path.Combine(BaseDirectoryFullName, "Extensions");

        }


        internal static string BaseDirectoryFullName { get; set; }

        internal static string ExtensionsDirectoryFullName { get; set; }
        internal static string FrameworksDirectoryFullName { get; set; }

        private readonly ConcurrentBag<string> _componentDirectoryFullNames = new ConcurrentBag<string>();
        private readonly ConcurrentBag<string> _thirdPartyDirectoryFullNames = new ConcurrentBag<string>();

        // Keys are relative paths to the core component directories relative to the application directory.
        private readonly ConcurrentDictionary<string, ComponentInfo> _coreComponentInfos = new ConcurrentDictionary<string, ComponentInfo>();

        // List of components that contain type infos
        private readonly ConcurrentBag<ComponentInfo> _availableComponentInfos = new ConcurrentBag<ComponentInfo>();
        public IEnumerable<string> ComponentDirectoryFullNames => _componentDirectoryFullNames;
        public IEnumerable<string> ThirdPartyDirectoryFullNames => _thirdPartyDirectoryFullNames;

        public IEnumerable<ComponentInfo> CoreComponentInfos => _coreComponentInfos.Values;

        public IEnumerable<ComponentInfo> AvailableComponentInfos => _availableComponentInfos.ToList();


        // Assemblies that are located in the application directory
        private readonly HashSet<string> _applicationDirectoryAssemblies = new HashSet<string>();

        public IEnumerable<string> ApplicationDirectoryAssemblies => _applicationDirectoryAssemblies.ToList();


        // Assemblies that are located in subdirectories of base directory except Extensions directory or 3rd party directories
        private readonly HashSet<string> _applicationSubDirectoriesAssemblies = new HashSet<string>();
        public IEnumerable<string> ApplicationSubDirectoriesAssemblies => _applicationSubDirectoriesAssemblies.ToList();


        // Assemblies that are in the 3rd party directories
        private readonly HashSet<string> _thirdPartyDirectoriesAssemblies = new HashSet<string>();
        public IEnumerable<string> ThirdPartyDirectoriesAssemblies => _thirdPartyDirectoriesAssemblies.ToList();


        // Assemblies that are in the Extensions directories
        private readonly HashSet<string> _extensionsDirectoriesAssemblies = new HashSet<string>();
        public IEnumerable<string> ExtensionsDirectoriesAssemblies => _extensionsDirectoriesAssemblies.ToList();


        // Assemblies that are in the component directories.
        // Keys are the file names, values are the component relative paths.
        private readonly ConcurrentDictionary<string, string> _allComponentDirectoriesAssemblies = new ConcurrentDictionary<string, string>();

        // Assemblies that are in the core component directories.
        // Keys are the file names, values are the component relative paths.
        private readonly ConcurrentDictionary<string, string> _coreComponentDirectoriesAssemblies = new ConcurrentDictionary<string, string>();

        internal ConcurrentDictionary<string, string> AllComponentDirectoriesAssembliesWithRelativePath => _allComponentDirectoriesAssemblies;
        internal ConcurrentDictionary<string, string> CoreComponentDirectoriesAssembliesWithRelativePath => _coreComponentDirectoriesAssemblies;

        public IEnumerable<string> AllComponentDirectoriesAssemblies => _allComponentDirectoriesAssemblies.Keys.ToList();
        public IEnumerable<string> CoreComponentDirectoriesAssemblies => _coreComponentDirectoriesAssemblies.Keys.ToList();

        internal ProductConditions()
        {
            _thirdPartyDirectoryFullNames = GetDirectoryFullNamesFromConfig("3rdPartyAssemblyPaths");
            _componentDirectoryFullNames = GetDirectoryFullNamesFromConfig("ComponentRelativePaths");
            // Must run after both directory lists are filled, since every reader below filters or
            // scans by them.
            Init();
        }

        private void Init()
        {
            // Component infos must be complete before the second batch, because
            // ReadAssembliesFromAvailableComponentsDirectories snapshots AvailableComponentInfos
            // and checks IsCoreComponent against them.
            Parallel.Invoke(() => ReadCoreComponentInfosFromAppConfig(), () => ReadAvailableComponentInfos());
            // Each of these tasks writes its own HashSet or concurrent dictionary, so the
            // non-thread-safe HashSets are never written from two tasks at once.
            Parallel.Invoke(() => ReadAssembliesFromBaseDirectory(),
                () => ReadAssembliesFromBaseSubDirectories(),
                () => ReadAssembliesFrom3rdDirectories(),
                () => ReadAssembliesFromAvailableComponentsDirectories(),
                () => ReadAssembliesFromExtensionsDirectories());
        }


        private void ReadCoreComponentInfosFromAppConfig()
        {
            AppSettingsReader appSettingsReader = new AppSettingsReader();
            try
            {
                // A missing key or any IO error ends the whole scan silently, leaving no core
                // components rather than failing startup.
                var relativeComponentPaths = ((string)appSettingsReader.GetValue("CoreComponentAssemblyPaths", typeof(string))).Split(';');
                foreach (var path in relativeComponentPaths)
                {
                    string dir = Path.Combine(BaseDirectoryFullName, path);
                    if (Directory.Exists(dir))
                    {
                        var directoryInfo = new DirectoryInfo(dir);
                        if (directoryInfo.Parent != null)
                        {
                            // The key is the path cut from the folder's full name, as
                            // ReadAvailableComponentInfos cuts it, so IsCoreComponent matches
                            // whatever separator the setting is spelled with.
                            string relativePath = directoryInfo.FullName.Substring(BaseDirectoryFullName.Length).TrimStart('\\', Path.DirectorySeparatorChar);
                            _coreComponentInfos[relativePath] = new ComponentInfo(directoryInfo.Name, null, relativePath);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void ReadAvailableComponentInfos()
        {
            // Lazy initialization
            if (_availableComponentInfos.Count > 0)
                return;

            // Component paths are made relative by cutting off the base directory prefix, e.g.
            // "C:\App\Components\Foo" becomes "Components\Foo".
            int length = BaseDirectoryFullName.Length;
            foreach (var directoryInfo in GetComponentDirectoryInfos())
            {
                var path = directoryInfo.FullName.Substring(length).TrimStart('\\', Path.DirectorySeparatorChar);
                _availableComponentInfos.Add(new ComponentInfo(directoryInfo.Name, null, path));
            }
        }

        private void ReadAssembliesFromAvailableComponentsDirectories()
        {
            foreach (var componentInfo in AvailableComponentInfos)
            {
                // A version of null makes TryGetBinaryFolder use the component folder itself, so
                // only "<component>\Bin" is scanned here.
                if (!TryGetBinaryFolder(componentInfo.ComponentRelativePath, componentInfo.ComponentVersionString, out var directoryInfo))
                {
                    Trace.TraceError($"Folder for component \"{componentInfo.ComponentRelativePath}\" with version \"{componentInfo.ComponentVersionString}\" not found.");
                    continue;
                }
                var assemblies = new List<string>(Directory.GetFiles(directoryInfo.FullName, "*.dll", SearchOption.TopDirectoryOnly));
                assemblies.AddRange(Directory.GetFiles(directoryInfo.FullName, "*.exe", SearchOption.TopDirectoryOnly));

                var isCoreComponent = IsCoreComponent(componentInfo);
                foreach (var assembly in assemblies)
                {
                    // TryAdd keeps the first component that claims a file path; full paths make
                    // collisions between components unlikely.
                    _allComponentDirectoriesAssemblies.TryAdd(assembly, componentInfo.ComponentRelativePath);
                    if (isCoreComponent)
                    {
                        _coreComponentDirectoriesAssemblies.TryAdd(assembly, componentInfo.ComponentRelativePath);
                    }
                }
            }
        }

        private void ReadAssembliesFrom3rdDirectories()
        {
            foreach (var directoryFullName in _thirdPartyDirectoryFullNames)
            {
                // A configured third-party folder that disappears after construction makes
                // GetFiles throw and fails Init.
                _thirdPartyDirectoriesAssemblies.UnionWith(Directory.GetFiles(directoryFullName, "*.dll", SearchOption.AllDirectories));
                _thirdPartyDirectoriesAssemblies.UnionWith(Directory.GetFiles(directoryFullName, "*.exe", SearchOption.AllDirectories));
            }
        }

        private void ReadAssembliesFromExtensionsDirectories()
        {
            if (!Directory.Exists(ExtensionsDirectoryFullName))
                return;

            _extensionsDirectoriesAssemblies.UnionWith(Directory.GetFiles(ExtensionsDirectoryFullName, "*.dll", SearchOption.AllDirectories));
            _extensionsDirectoriesAssemblies.UnionWith(Directory.GetFiles(ExtensionsDirectoryFullName, "*.exe", SearchOption.AllDirectories));
        }

        /// <summary>
        /// This method collects assemblies from specific folders inside application root folder.
        /// It excludes the 3rd party folders and the "Extensions" folder. Assemblies from those folders and from the components are collected in the private functions ReadAssembliesFromAvailableComponentsDirectories(),
        /// ReadAssembliesFrom3rdDirectories() and ReadAssembliesFromExtensionsDirectories
        /// </summary>
        private void ReadAssembliesFromBaseSubDirectories()
        {
            var dirInfo = new DirectoryInfo(BaseDirectoryFullName);

            foreach (var subDirInfo in dirInfo.GetDirectories())
            {
                // StartsWith is an ordinal-insensitive-free prefix test, so a sibling like
                // "ExtensionsOld" is also skipped.
                if (subDirInfo.FullName.StartsWith(ExtensionsDirectoryFullName)) // In output folder, there is a "Extensions" folder, with every assembly included at every build. Try to keep these assemblies out, since application does not work properly, if they are included.
                    continue;

                if (_thirdPartyDirectoryFullNames.Any(dir => subDirInfo.FullName.StartsWith(dir))) // exclude 3rd party folder as well, since they are acquired when CLR component type info is needed
                    continue;

                var isComponentDirectory = _componentDirectoryFullNames.Any(dir => subDirInfo.FullName.StartsWith(dir));
                // Component roots are scanned only at top level; their versioned subfolders are
                // read separately through TryGetBinaryFolder.
                if (isComponentDirectory)
                {
                    _applicationSubDirectoriesAssemblies.UnionWith(Directory.GetFiles(subDirInfo.FullName, "*.dll", SearchOption.TopDirectoryOnly));
                    _applicationSubDirectoriesAssemblies.UnionWith(Directory.GetFiles(subDirInfo.FullName, "*.exe", SearchOption.TopDirectoryOnly));
                }
                else
                {
                    _applicationSubDirectoriesAssemblies.UnionWith(GetFilesFromSubDirectories(subDirInfo, "*.dll"));
                    _applicationSubDirectoriesAssemblies.UnionWith(GetFilesFromSubDirectories(subDirInfo, "*.exe"));
                }
            }
        }

        private void ReadAssembliesFromBaseDirectory()
        {
            _applicationDirectoryAssemblies.UnionWith(Directory.GetFiles(BaseDirectoryFullName, "*.dll", SearchOption.TopDirectoryOnly));
            _applicationDirectoryAssemblies.UnionWith(Directory.GetFiles(BaseDirectoryFullName, "*.exe", SearchOption.TopDirectoryOnly));
        }

        /// <summary>
        /// Missing keys give an empty list; blank entries, nonexistent folders and duplicates are
        /// dropped, e.g. "A;;A;B" yields at most A and B.
        /// </summary>
        private ConcurrentBag<string> GetDirectoryFullNamesFromConfig(string configKey)
        {
            ConcurrentBag<string> directoryFullNames = new ConcurrentBag<string>();
            string relativeDirectoryPaths = String.Empty;

            try
            {
                AppSettingsReader appSettingsReader = new AppSettingsReader();
                relativeDirectoryPaths = (string)appSettingsReader.GetValue(configKey, typeof(string));
            }
            catch (Exception)
            {
                Trace.TraceWarning($"Config key \"{configKey}\" not found.");
            }
            foreach (var path in relativeDirectoryPaths.Split(';'))
            {
                if (string.IsNullOrEmpty(path))
                    continue;

                string directoryFullName = new DirectoryInfo(Path.Combine(BaseDirectoryFullName, path)).FullName;
                if (Directory.Exists(directoryFullName) && !directoryFullNames.Contains(directoryFullName))
                {
                    directoryFullNames.Add(directoryFullName);
                }
            }
            return directoryFullNames;
        }

        /// <summary>
        /// Returns the immediate subfolders of every component root, each treated as one component;
        /// missing roots are traced and skipped.
        /// </summary>
        internal IEnumerable<DirectoryInfo> GetComponentDirectoryInfos()
        {
            var componentDirectoryInfos = new List<DirectoryInfo>();

            foreach (var componentDirectoryFullName in _componentDirectoryFullNames)
            {
                if (!Directory.Exists(componentDirectoryFullName))
                {
                    Trace.TraceError($"Component path not found: {componentDirectoryFullName}");
                    continue;
                }
                var frameworksDirectoryInfo = new DirectoryInfo(componentDirectoryFullName);
                componentDirectoryInfos.AddRange(frameworksDirectoryInfo.GetDirectories());
            }
            return componentDirectoryInfos;
        }

        /// <summary>
        /// A folder with a "Bin" subfolder contributes only Bin's top-level files; otherwise
        /// recursion continues until a component folder, which contributes only its own files.
        /// </summary>
        private IEnumerable<string> GetFilesFromSubDirectories(DirectoryInfo dirInfo, string searchPattern)
        {
            var subDirectories = dirInfo.GetDirectories();

            // Check if directory has one subdirectory containing the bin directory
            var binDir = subDirectories.FirstOrDefault(d => d.Name == "Bin");
            if (binDir != null)
            {
                // dirInfo contains bin directory
                return Directory.GetFiles(binDir.FullName, searchPattern, SearchOption.TopDirectoryOnly).ToList();
            }

            // Add files of the folder itself
            var files = new List<string>(Directory.GetFiles(dirInfo.FullName, searchPattern, SearchOption.TopDirectoryOnly));

            // Check whether the actual folder is one component folder
            if (_componentDirectoryFullNames.Any(dir => dirInfo.FullName.StartsWith(dir)))
            {
                // dirInfo is a subdirectory of one of component directories
                return files;
            }

            // Add files of the actual folder's sub-folders
            foreach (var subDirectory in subDirectories)
            {
                files.AddRange(GetFilesFromSubDirectories(subDirectory, searchPattern));
            }

            return files;
        }

        internal bool TryGetBinaryFolder(string componentRelativePath, string componentVersion, out DirectoryInfo binaryDirectory)
        {
            DirectoryInfo componentDirectory = null;
            binaryDirectory = null;

            // Empty paths throw instead of returning false, so callers must pass a path.
            if (string.IsNullOrEmpty(componentRelativePath))
            {
                throw new ArgumentException("Component path must not be null or empty.");
            }

            string componentFullPath = Path.Combine(BaseDirectoryFullName, componentRelativePath);

            if (Directory.Exists(componentFullPath))
            {
                if (string.IsNullOrEmpty(componentVersion))
                {
                    // Use topmost version folder
                    componentDirectory = new DirectoryInfo(componentFullPath);
                }
                else
                {
                    string versionedComponentFullPath = Path.Combine(componentFullPath, componentVersion);
                    if (Directory.Exists(versionedComponentFullPath))
                    {
                        componentDirectory = new DirectoryInfo(versionedComponentFullPath);
                    }
                    else
                    {
                        Trace.TraceError($"Component <{componentRelativePath}> with version {componentVersion} not found in {BaseDirectoryFullName}.");
                    }
                }

                if (componentDirectory != null)
                {
                    // Returns true only when the "Bin" folder exists; a found component folder
                    // without Bin still returns false without a trace.
                    string binaryFullDirectory = Path.Combine(componentDirectory.FullName, "Bin");
                    if (Directory.Exists(binaryFullDirectory))
                    {
                        binaryDirectory = new DirectoryInfo(binaryFullDirectory);
                    }
                }
            }
            else
            {
                Trace.TraceError($"Component <{componentRelativePath}> not found in {BaseDirectoryFullName}.");
            }

            return binaryDirectory != null;
        }

        internal bool IsCoreComponent(TypeInfo typeInfo)
        {
            return IsCoreComponent(typeInfo.ComponentRelativePath);
        }

        internal bool IsCoreComponent(ComponentInfo componentInfo)
        {
            return IsCoreComponent(componentInfo.ComponentRelativePath);
        }

        /// <summary>
        /// Checks if the given (relative) path matches one of core component.
        /// If the path is empty and the component is not a CLR component (string.Empty is used as key when component is not a CLR component)
        /// the type is recognized as framework type.
        /// If the path points to a CLR package this check is wrong but not used since it is not used for xmap files.
        /// </summary>
        internal bool IsCoreComponent(string componentRelativePath)
        {
            // A null path throws ArgumentNullException from the dictionary.
            return _coreComponentInfos.ContainsKey(componentRelativePath);
        }

        /// <summary>
        /// Checks if the given (relative) path matches one of core component.
        /// </summary>
        internal bool IsCoreComponent(string componentRelativePath, string version)
        {
            ComponentInfo info = null;
            _coreComponentInfos.TryGetValue(componentRelativePath, out info);
            if (info == null)
                return false;

            // Null and empty versions count as equal, so a core component registered without
            // version matches a request with an empty version.
            return (info.ComponentVersionString == version) || (String.IsNullOrEmpty(version) && String.IsNullOrEmpty(info.ComponentVersionString));
        }
    }
}
