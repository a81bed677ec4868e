/*
 * Finds component and localization assemblies, loads them into the current AppDomain, and uses
 * their ResourceExtensionAttribute and ConfigurationExtensionAttribute values to merge XAML
 * resources into a ResourceDictionary and to fill four static XML configuration tables. The entry
 * points differ only in where candidate files come from: the reader's component list, a single
 * directory, each component's Bin folder, or a URI map. Every path filters files through
 * IsCorrectResourceAssembly before loading them. Each then feeds loaded assemblies to the two
 * ReadResourceExtensionAttribute overloads, which own all writes to the static tables and all
 * IResourceInitializer calls. Because the tables are static, they accumulate across calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaResources
{
    /// <summary>
    /// *XamlResourceLoader* class, derived from *ResourceLoaderBase*, to be used to load resources from XAML configurations.
    /// </summary>
	public class XamlResourceLoader : ResourceLoaderBase
	{
        #region Static Fields

        /// <summary>
        /// XamlResourceLoader
        /// </summary>
        public static XamlResourceLoader Instance = new XamlResourceLoader();

        /// <summary>
        /// Shared by every caller through the single Instance. The getters below hand out these
        /// same dictionary objects, so entries added by later loads are visible to earlier callers.
        /// </summary>
        private static readonly Dictionary<string, XmlDocument> ContextMenuConfigurations = new Dictionary<string, XmlDocument>();
        private static readonly Dictionary<string, XmlDocument> DragDropConfigurations = new Dictionary<string, XmlDocument>();
        private static readonly Dictionary<string, XmlDocument> DiagramHandlerConfigurations = new Dictionary<string, XmlDocument>();
        private static readonly Dictionary<string, XmlDocument> ContextMenuCommands = new Dictionary<string, XmlDocument>();

        #endregion Static Fields

        #region Constructors

        /// <summary>
        /// Being private, this constructor makes Instance the only object of this class; the static
        /// tables would be shared by any instance anyway.
        /// </summary>
        private XamlResourceLoader()
        {
        }

        #endregion Constructors

        #region Methods

        public override Dictionary<string, XmlDocument> GetContextMenuConfigurations()
        {
            return ContextMenuConfigurations;
        }

        public override Dictionary<string, XmlDocument> GetDragDropConfigurations()
        {
            return DragDropConfigurations;
        }

        public override Dictionary<string, XmlDocument> GetDiagramHandlerConfigurations()
        {
            return DiagramHandlerConfigurations;
        }

        public override Dictionary<string, XmlDocument> GetContextMenuCommands()
        {
            return ContextMenuCommands;
        }

        public override ResourceDictionary GetApplicationResources()
        {
            // Application.Current is null when no WPF Application exists, so this call needs a
            // running application.
            return Application.Current.Resources;
        }

        /// <summary>
        /// Splits entries by URI kind. An absolute URI names an assembly file under the base
        /// directory, taken from the key. That file gets localization, resources, configuration and
        /// an optional initializer. A relative URI is merged directly as a dictionary.
        /// </summary>
        public override void LoadLocalResources(Dictionary<string, Uri> resourcesCollection, string culture, ResourceDictionary resourceDictionary)
        {
            foreach (var resource in resourcesCollection)
            {
                if (resource.Value.IsAbsoluteUri)
                {
                    // Keeps the part after the first ';', lowercased, without "component/".
                    // Example: a LocalPath of "/Charts;component/Themes/Main.xaml" becomes
                    // "themes/main.xaml".
                    var path = resource.Value.LocalPath.Split(';')[1].ToLower().Replace("component/", "");
                    var filename = System.IO.Path.Combine(AssemblyReader.BaseDirectoryFullName, resource.Key);
                    if (!File.Exists(filename))
                    {
                        // A missing file is logged and skipped, so one absent component does not
                        // stop the remaining entries.
                        Trace.TraceError(String.Format("Loading resource {0} failed. File not found.", filename));
                        continue;
                    }
                    var fi = new System.IO.FileInfo(filename);
                    // Localization assemblies next to the file are loaded before the assembly's
                    // own resources.
                    LoadLocalizationResourcesFromDir(fi.Directory, culture, resourceDictionary);

                    var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(filename);
                    var assembly = System.AppDomain.CurrentDomain.Load(assemblyName);
                    // Here exceptions are always suppressed; the caller has no parameter for this.
                    LoadExternalResourceFromAssembly(assemblyName, path, resourceDictionary, true);

                    var attributes = assembly.GetCustomAttributes(typeof (ResourceExtensionAttribute), false);
                    if (attributes.Length > 0)
                    {
                        // Only the first ResourceExtensionAttribute is read here. Its ResourcePath
                        // is not used, since the path comes from the URI, and only the
                        // CoreComponent type loads configurations or runs an initializer.
                        var attribute = attributes[0] as ResourceExtensionAttribute;
                        if (attribute != null)
                        {
                            if (attribute.Type == ResourceExtensionType.CoreComponent)
                            {
                                if (attribute.ContextMenuConfigurationPath != null)
                                {
                                    LoadExternalConfigurationFromAssembly(assembly, attribute.ContextMenuConfigurationPath, ContextMenuConfigurations);
                                }
                                if (attribute.DiagramHandlerConfigurationPath != null)
                                {
                                    LoadExternalConfigurationFromAssembly(assembly, attribute.DiagramHandlerConfigurationPath, DiagramHandlerConfigurations);
                                }
                                if (attribute.ContextMenuCommandsPath != null)
                                {
                                    LoadExternalConfigurationFromAssembly(assembly, attribute.ContextMenuCommandsPath, ContextMenuCommands);
                                }
                                if (attribute.ResourceInitializerFullName != null)
                                {
                                    var type = assembly.GetType(attribute.ResourceInitializerFullName);
                                    // Assembly.GetType returns null for an unknown name, and
                                    // IsAssignableFrom(null) is false. So a wrong name and a wrong
                                    // type both throw here. Nothing in this method catches the
                                    // exception, so it reaches the caller.
                                    if (!typeof(IResourceInitializer).IsAssignableFrom(type))
                                    {
                                        throw new ArgumentException("ResourceInitializer must be of Type IResourceInitializer");
                                    }
                                    // Activator.CreateInstance needs a public parameterless
                                    // constructor. OnInitialize runs immediately, during loading.
                                    var resourceInitializer = (IResourceInitializer) Activator.CreateInstance(type);
                                    resourceInitializer.OnInitialize();
                                }
                            }
                        }
                    }

                    attributes = assembly.GetCustomAttributes(typeof(ConfigurationExtensionAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var attribute = attributes[0] as ConfigurationExtensionAttribute;
                        if (attribute != null)
                        {
                            // Only the first ConfigurationExtensionAttribute is applied. The
                            // directory and assembly-list paths below apply all of them.
                            ReadResourceExtensionAttribute(assembly, attribute);
                        }
                    }
                }
                else
                {
                    // The lock object is inherited and guards MergedDictionaries, because that
                    // collection is not safe for concurrent writers.
                    lock (_mergedResourceDictionariesLockObject)
                    {
                        resourceDictionary.MergedDictionaries.Add(GetResourceDictionary(resource.Key, resource.Value));
                    }
                }
            }
        }
        /// <summary>
        /// Loads the specified resources into the specified resource dictionary without suppressing exceptions 
        /// like missing files etc. 
        /// </summary>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <param name="resourceDictionary">
        /// The resource dictionary.
        /// </param>
        public override void LoadResources(string culture, ResourceDictionary resourceDictionary)
        {
            LoadResources(culture, resourceDictionary, false);
        }

        /// <summary>
        /// Takes its candidates from the reader's component assembly list, so only those paths are
        /// scanned.
        /// </summary>
        public override void LoadResources(string culture, ResourceDictionary resourceDictionary, bool suppressExceptions)
        {
            LoadResourceAssemblies(AssemblyReader.AvailableComponentsAssemlbies, culture, resourceDictionary, suppressExceptions);
        }

        public override void LoadResourceAssemblies(IEnumerable<string> availableAssemblies, string culture, ResourceDictionary resourceDictionary, bool suppressExceptions)
        {
            var resourceAssemblies = new List<Assembly>();
            // The parallel phase only filters and loads assemblies. The List is locked because it
            // is not thread-safe. The order of resourceAssemblies depends on thread timing, so the
            // order of merged dictionaries can differ between runs.
            Parallel.ForEach(availableAssemblies, assemblyFullPath =>
                {
                    // The culture is captured in the predicate, so assemblies are filtered by
                    // their attribute data for this culture before any load.
                    if (IsCorrectResourceAssembly(assemblyFullPath, customAttributeData => IsCorrectResource(customAttributeData, culture)))
                    {
                        try
                        {
                            var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(assemblyFullPath);
                            var assembly = System.AppDomain.CurrentDomain.Load(assemblyName);
                            lock (resourceAssemblies)
                            {
                                resourceAssemblies.Add(assembly);
                            }
                        }
                        catch (BadImageFormatException biex)
                        {
                            Trace.TraceWarning("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                                assemblyFullPath,
                                biex.GetType().Name,
                                biex.Message);
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                                assemblyFullPath,
                                ex.GetType().Name,
                                ex.Message);
                        }
                    }
                });
            // Attribute processing runs sequentially on the calling thread after the parallel
            // phase. Thus resource merging, static-table writes and initializer calls are never
            // concurrent within this method.
            foreach (var resourceAssembly in resourceAssemblies)
            {
                try
                {
                    object[] customAttributes = resourceAssembly.GetCustomAttributes(typeof(ResourceExtensionAttribute), false);
                    // Localization is deferred by this flag. It then runs once per assembly, after
                    // all non-localization attributes, however many Localization attributes the
                    // assembly declares.
                    var loadLocalization = false;
                    foreach (ResourceExtensionAttribute customAttribute in customAttributes)
                    {
                        if (customAttribute.Type == ResourceExtensionType.Localization)
                        {
                            loadLocalization = true;
                        }
                        else
                        {
                            ReadResourceExtensionAttribute(resourceAssembly,
                                customAttribute,
                                resourceDictionary,
                                suppressExceptions);
                        }
                    }
                    if (loadLocalization)
                    {
                        LoadLocalizationResourcesFromAssembly(resourceAssembly, culture, resourceDictionary);
                    }

                    customAttributes = resourceAssembly.GetCustomAttributes(typeof(ConfigurationExtensionAttribute), false);
                    foreach (ConfigurationExtensionAttribute customAttribute in customAttributes)
                    {
                        ReadResourceExtensionAttribute(resourceAssembly, customAttribute);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                        resourceAssembly == null ? "" : resourceAssembly.FullName,
                        ex.GetType().Name,
                        ex.Message);
                }

            }
        }

        /// <summary>
        /// Searches all resource assemblies in the specified directory and loads
        /// them if there is a ResourceExtension defined.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="culture">The culture.</param>
        public override void LoadComponentAssembliesFromDir(DirectoryInfo directory, string culture)
        {
            // Targets the live application resources and does not suppress exceptions in the
            // attribute readers.
            LoadComponentAssembliesFromDir(directory, culture, GetApplicationResources(), false);
        }

        /// <summary>
        /// Searches all resource assemblies in the specified directory and loads
        /// them if there is a ResourceExtension defined.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="culture">The culture.</param>
        protected override void LoadComponentAssembliesFromDir(DirectoryInfo directory, string culture,
            ResourceDictionary resourceDictionary, bool suppressExceptions)
        {
            // Only the top level is scanned, so DLLs in subfolders are not considered. Each file
            // is filtered, loaded and processed in turn, with the same deferred-localization rule
            // as LoadResourceAssemblies.
            foreach (var fileInfo in directory.GetFiles("*.dll", SearchOption.TopDirectoryOnly).ToList())
            {
                if (IsCorrectResourceAssembly(fileInfo.FullName, customAttributeData => IsCorrectResource(customAttributeData, culture)))
                {
                    try
                    {
                        var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(fileInfo.FullName);
                        var assembly = System.AppDomain.CurrentDomain.Load(assemblyName);
                        var attributes = assembly.GetCustomAttributes(typeof(ResourceExtensionAttribute), false);
                        var loadLocalization = false;
                        foreach (ResourceExtensionAttribute attribute in attributes)
                        {
                            if (attribute.Type == ResourceExtensionType.Localization)
                            {
                                loadLocalization = true;
                            }
                            else
                            {
                                ReadResourceExtensionAttribute(assembly, attribute, resourceDictionary, suppressExceptions);
                            }
                        }
                        if (loadLocalization)
                        {
                            LoadLocalizationResourcesFromAssembly(assembly, culture, resourceDictionary);
                        }

                        attributes = assembly.GetCustomAttributes(typeof(ConfigurationExtensionAttribute), false);
                        foreach (ConfigurationExtensionAttribute attribute in attributes)
                        {
                            ReadResourceExtensionAttribute(assembly, attribute);
                        }
                    }
                    catch (BadImageFormatException biex)
                    {
                        Trace.TraceWarning("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                            fileInfo.FullName,
                            biex.GetType().Name,
                            biex.Message);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                            fileInfo.FullName,
                            ex.GetType().Name,
                            ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Searches all resource assemblies in the specified directory and loads
        /// them if there is a ResourceExtension defined.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="resourceDictionary"> </param>
        public override void LoadLocalizationAssembliesFromDir(DirectoryInfo directory, string culture, ResourceDictionary resourceDictionary)
        {
            foreach (var fileInfo in directory.GetFiles("*.dll", SearchOption.TopDirectoryOnly).ToList())
            {
                if (IsCorrectResourceAssembly(fileInfo.FullName, customAttributeData => IsCorrectResource(customAttributeData, culture)))
                {
                    try
                    {
                        var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(fileInfo.FullName);
                        var assembly = System.AppDomain.CurrentDomain.Load(assemblyName);
                        // Unlike the component loaders, this loop does not defer localization. It
                        // loads localization once for each Localization attribute and ignores
                        // other ResourceExtension types, so no ResourcePath or initializer is
                        // handled here.
                        foreach (ResourceExtensionAttribute attribute in assembly.GetCustomAttributes(typeof (ResourceExtensionAttribute), false))
                        {
                            if (attribute.Type == ResourceExtensionType.Localization)
                            {
                                LoadLocalizationResourcesFromAssembly(assembly, culture, resourceDictionary);
                            }
                        }

                        // Configuration extensions are still applied, so a localization folder can
                        // also add context-menu, drag-drop or diagram-handler configuration.
                        foreach (ConfigurationExtensionAttribute attribute in assembly.GetCustomAttributes(typeof(ConfigurationExtensionAttribute), false))
                        {
                            ReadResourceExtensionAttribute(assembly, attribute);
                        }
                    }
                    catch (BadImageFormatException biex)
                    {
                        Trace.TraceWarning("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                            fileInfo.FullName,
                            biex.GetType().Name,
                            biex.Message);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                            fileInfo.FullName,
                            ex.GetType().Name,
                            ex.Message);
                    }
                }
            }
        }

        public override void LoadLocalizationAssemblies(string culture, ResourceDictionary resourceDictionary)
        {
            foreach (var info in AssemblyReader.AvailableComponentInfos)
            {
                // The folder is the base directory plus the component's relative path plus "Bin".
                // Example: base "Root" and relative "Charts" give "Root\Charts\Bin". Components
                // without that folder are skipped silently.
                var fullPath = System.IO.Path.Combine(AssemblyReader.BaseDirectoryFullName, info.ComponentRelativePath);
                fullPath = System.IO.Path.Combine(fullPath, "Bin");
                if (Directory.Exists(fullPath))
                {
                    LoadLocalizationAssembliesFromDir(new DirectoryInfo(fullPath), culture, resourceDictionary);
                }
            }
        }

        /// <summary>
        /// Mirrors LoadLocalizationAssemblies for core components, but goes through
        /// LoadLocalizationResourcesFromDir. That path filters with IsCorrectLocalizationResource
        /// and skips the ResourceExtension attribute loop.
        /// </summary>
        public override void LoadLocalizationResourcesFromCoreComponents(string culture, ResourceDictionary resourceDictionary)
        {
            foreach (var info in AssemblyReader.CoreComponentInfos)
            {
                var fullPath = System.IO.Path.Combine(AssemblyReader.BaseDirectoryFullName, info.ComponentRelativePath);
                fullPath = System.IO.Path.Combine(fullPath, "Bin");
                if (Directory.Exists(fullPath))
                {
                    LoadLocalizationResourcesFromDir(new DirectoryInfo(fullPath), culture, resourceDictionary);
                }
            }
        }

        public override void LoadLocalizationResourcesFromDir(DirectoryInfo localizationDirectory, string culture, ResourceDictionary resourceDictionary)
        {
            // GetAssemblyFileInfos decides which files are candidates. Each file is handled on its
            // own, so one failing file does not stop the others.
            foreach (var fileInfo in GetAssemblyFileInfos(localizationDirectory))
            {
                LoadLocalizationResourcesFromFile(fileInfo, culture, resourceDictionary);
            }
        }

        public override void LoadLocalizationResourcesFromFile(FileInfo localizationFile, string culture, ResourceDictionary resourceDictionary)
        {
            try
            {
                // GetAssemblyName runs before the culture filter. A non-managed file therefore
                // fails here with BadImageFormatException and is logged as a warning rather than
                // loaded.
                var assemblyName = System.Reflection.AssemblyName.GetAssemblyName(localizationFile.FullName);
                // Files that do not match the culture return quietly without being loaded into the
                // AppDomain.
                if (!IsCorrectResourceAssembly(localizationFile.FullName, customAttributeData => IsCorrectLocalizationResource(customAttributeData, culture)))
                {
                    return;
                }
                var assembly = System.AppDomain.CurrentDomain.Load(assemblyName);
                LoadLocalizationResourcesFromAssembly(assembly, culture, resourceDictionary);
            }
            catch (BadImageFormatException biex)
            {
                Trace.TraceWarning("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                    localizationFile.FullName,
                    biex.GetType().Name,
                    biex.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')",
                    localizationFile.FullName,
                    ex.GetType().Name,
                    ex.Message);
            }
        }

        /// <summary>
        /// Applies one non-localization attribute. ResourcePath is skipped when null or empty,
        /// while each configuration path is skipped only when null. Each configuration path goes
        /// into its matching static table. An initializer name that cannot be resolved to an
        /// IResourceInitializer throws, and the caller's catch decides what happens next.
        /// </summary>
        private static void ReadResourceExtensionAttribute(Assembly assembly, ResourceExtensionAttribute attribute,
            ResourceDictionary resourceDictionary, bool suppressExceptions)
        {
            if (!String.IsNullOrEmpty(attribute.ResourcePath))
            {
                LoadExternalResourceFromAssembly(assembly.GetName(), attribute.ResourcePath, resourceDictionary, suppressExceptions);
            }
            if (attribute.ContextMenuConfigurationPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.ContextMenuConfigurationPath, ContextMenuConfigurations);
            }
            if (attribute.DiagramHandlerConfigurationPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.DiagramHandlerConfigurationPath, DiagramHandlerConfigurations);
            }
            if (attribute.ContextMenuCommandsPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.ContextMenuCommandsPath, ContextMenuCommands);
            }
            if (attribute.ResourceInitializerFullName != null)
            {
                var type = assembly.GetType(attribute.ResourceInitializerFullName);
                if (!typeof(IResourceInitializer).IsAssignableFrom(type))
                {
                    throw new ArgumentException("ResourceInitializer must be of Type IResourceInitializer");
                }
                var resourceInitializer = (IResourceInitializer)Activator.CreateInstance(type);
                resourceInitializer.OnInitialize();
            }
        }

        /// <summary>
        /// Handles the configuration-only attribute. It is the only source of
        /// DragDropConfigurations entries, since ResourceExtensionAttribute has no drag-drop path.
        /// It never merges XAML or runs an initializer.
        /// </summary>
        private static void ReadResourceExtensionAttribute(Assembly assembly, ConfigurationExtensionAttribute attribute)
        {
            if (attribute.ContextMenuConfigurationPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.ContextMenuConfigurationPath, ContextMenuConfigurations);
            }
            if (attribute.DragDropConfigurationPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.DragDropConfigurationPath, DragDropConfigurations);
            }
            if (attribute.DiagramHandlerConfigurationPath != null)
            {
                LoadExternalConfigurationFromAssembly(assembly, attribute.DiagramHandlerConfigurationPath, DiagramHandlerConfigurations);
            }
        }

        #endregion Methods
    }
}
