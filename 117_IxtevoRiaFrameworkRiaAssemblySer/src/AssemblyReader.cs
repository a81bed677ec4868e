/*
 * Static entry point for finding assemblies and public concrete classes that implement or derive
 * from given types. It takes directory knowledge from a single ProductConditions instance and
 * leaves loading to AssemblyLoader. GetAssemblies gathers candidate paths for the requested search
 * options and probes them one at a time. Each hit from a component directory is tagged with that
 * component's relative path. The GetExportedNonAbstractClasses overloads build on this and wrap
 * the kept classes in TypeInfo; the remaining members pass straight through to the
 * ProductConditions instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaAssemblyService
{
  public static class AssemblyReader
  {
    public const string COMPONENT_RELATIVE_PATHS_CONFIG_KEY = "ComponentRelativePaths";

    /// <summary>
    /// Shared by both probe loops in GetAssemblies to make them run sequentially.
    /// </summary>
    private static readonly System.Threading.Tasks.ParallelOptions OneAtATime = new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = 1 };
    public const string THIRD_PARTY_PATHS_CONFIG_KEY = "3rdPartyAssemblyPaths";
    public const string BASE_DIRECTORY_CONFIG_KEY = "BaseDirectory";
    public const string BIN_DIRECTORY = "Bin";
    public const string EXTENSIONS_DIRECTORY = "Extensions";
    public const string FRAMEWORKS_DIRECTORY = "Frameworks";

    /// <summary>
    /// Reads and writes a static member of ProductConditions, not the _productConditions instance
    /// the other properties use.
    /// </summary>
    public static string BaseDirectoryFullName
    {
      get { return ProductConditions.BaseDirectoryFullName; }
      set { ProductConditions.BaseDirectoryFullName = value; }
    }

    public static IEnumerable<string> ComponentDirectoryFullNames
    {
      get { return _productConditions.ComponentDirectoryFullNames; }
    }

    public static IEnumerable<string> ThirdPartyDirectoryFullNames
    {
      get { return _productConditions.ThirdPartyDirectoryFullNames; }
    }

    /// <summary>
    /// ToList gives callers a new list on each read; the two properties below do the same.
    /// </summary>
    public static IEnumerable<ComponentInfo> CoreComponentInfos
    {
      get { return _productConditions.CoreComponentInfos.ToList(); }
    }

    public static IEnumerable<ComponentInfo> AvailableComponentInfos
    {
      get { return _productConditions.AvailableComponentInfos.ToList(); }
    }

    public static IEnumerable<string> AvailableComponentsAssemlbies
    {
      get { return _productConditions.AllComponentDirectoriesAssemblies.ToList(); }
    }

    private static readonly ProductConditions _productConditions = new ProductConditions();

    public static void ForceInitialize()
    {
      // trigger static constructor if that has not happened yet.
    }

    /// <summary>
    /// Results from plain directories carry an empty component path, and component results carry
    /// the relative path stored for their file; ComponentVersion is null in both. When both
    /// ComponentsDirectories and CoreComponentDirectories are given, ComponentsDirectories wins.
    /// The result is a ConcurrentBag, so its order is not defined.
    /// </summary>
    public static IEnumerable<AssemblyWithComponentInfo> GetAssemblies(Type[] expectedDerivedTypes, params AssemblySearchOption[] assemblySearchOption)
    {
      var lockObject = new object();
      // Merging the option sets into a HashSet means a file listed by several options is probed
      // once, as long as the path strings are identical.
      var distinctAssemblyFileNames = new HashSet<string>();
      var assemblyWithComponentInfos = new System.Collections.Concurrent.ConcurrentBag<AssemblyWithComponentInfo>();

      if (assemblySearchOption.Contains(AssemblySearchOption.ApplicationDirectory))
      {
        distinctAssemblyFileNames.UnionWith(_productConditions.ApplicationDirectoryAssemblies);
      }
      if (assemblySearchOption.Contains(AssemblySearchOption.ApplicationSubDirectories))
      {
        distinctAssemblyFileNames.UnionWith(_productConditions.ApplicationSubDirectoriesAssemblies);
      }
      if (assemblySearchOption.Contains(AssemblySearchOption.ThirdPartyDirectories))
      {
        distinctAssemblyFileNames.UnionWith(_productConditions.ThirdPartyDirectoriesAssemblies);
      }
      if (assemblySearchOption.Contains(AssemblySearchOption.ExtensionsDirectories))
      {
        distinctAssemblyFileNames.UnionWith(_productConditions.ExtensionsDirectoriesAssemblies);
      }

      // The files are probed one at a time (Mono deadlocked closing images when several threads
      // loaded them reflection-only at once); a missing file throws FileNotFoundException and the
      // loop ends with an AggregateException.
      System.Threading.Tasks.Parallel.ForEach(distinctAssemblyFileNames, OneAtATime, (assemblyFileName) =>
      {
        Assembly loadedAssembly;
        if (AssemblyLoader.LoadAssemblyIfDerivedTypeFound(assemblyFileName, expectedDerivedTypes, out loadedAssembly))
        {
          lock (lockObject)
          {
            assemblyWithComponentInfos.Add(new AssemblyWithComponentInfo(loadedAssembly, string.Empty, null));
          }
        }
      });

      System.Collections.Concurrent.ConcurrentDictionary<string, string> assembliesWithRelativePath = null;
      if (assemblySearchOption.Contains(AssemblySearchOption.ComponentsDirectories))
      {
        assembliesWithRelativePath = _productConditions.AllComponentDirectoriesAssembliesWithRelativePath;
      }
      else if (assemblySearchOption.Contains(AssemblySearchOption.CoreComponentDirectories))
      {
        assembliesWithRelativePath = _productConditions.CoreComponentDirectoriesAssembliesWithRelativePath;
      }

      if (assembliesWithRelativePath != null)
      {
        // Key is the assembly file path; Value is its component relative path.
        System.Threading.Tasks.Parallel.ForEach(assembliesWithRelativePath, OneAtATime, (assemblyFileNameWithPath) =>
        {
          Assembly loadedAssembly;
          if (AssemblyLoader.LoadAssemblyIfDerivedTypeFound(assemblyFileNameWithPath.Key, expectedDerivedTypes, out loadedAssembly))
          {
            lock (lockObject)
            {
              assemblyWithComponentInfos.Add(new AssemblyWithComponentInfo(loadedAssembly, assemblyFileNameWithPath.Value, null));
            }
          }
        });
      }

      return assemblyWithComponentInfos;
    }

    /// <summary>
    /// Carries each assembly's component path and version into the TypeInfo of every class it
    /// yields.
    /// </summary>
    public static IEnumerable<TypeInfo> GetExportedNonAbstractClasses(Type[] expectedDerivedTypes, params AssemblySearchOption[] assemblySearchOptions)
    {
      var exportedTypes = new List<TypeInfo>();
      foreach (var assemblyWithComponentInfo in GetAssemblies(expectedDerivedTypes, assemblySearchOptions))
      {
        foreach (var exportedNonAbstractClass in GetExportedNonAbstractClasses(assemblyWithComponentInfo.Assembly, expectedDerivedTypes))
        {
          var typeInfo = new TypeInfo(
            exportedNonAbstractClass,
            assemblyWithComponentInfo.ComponentRelativePath,
            assemblyWithComponentInfo.ComponentVersion);
          
          exportedTypes.Add(typeInfo);
        }
      }
      return exportedTypes;
    }

    /// <summary>
    /// Single-file form with no component context, so TypeInfo gets only the type. A missing file
    /// throws FileNotFoundException from the loader.
    /// </summary>
    public static IEnumerable<TypeInfo> GetExportedNonAbstractClasses(Type[] expectedDerivedTypes, string assemblyFileName)
    {
      Assembly loadedAssembly;

      var exportedTypes = new List<TypeInfo>();
      if (AssemblyLoader.LoadAssemblyIfDerivedTypeFound(assemblyFileName, expectedDerivedTypes, out loadedAssembly))
      {
        foreach (var exportedNonAbstractClass in GetExportedNonAbstractClasses(loadedAssembly, expectedDerivedTypes))
        {
          exportedTypes.Add(new TypeInfo(exportedNonAbstractClass));
        }
      }
      return exportedTypes;
    }

    /// <summary>
    /// A null or empty expectedDerivedTypes keeps every public concrete class. IsAssignableFrom is
    /// applied to executable types from Assembly.Load. On an exception, the error is traced and the
    /// classes collected so far are returned.
    /// </summary>
    private static IEnumerable<Type> GetExportedNonAbstractClasses(Assembly assembly, Type[] expectedDerivedTypes)
    {
      var exportedTypes = new List<Type>();
      if (assembly == null)
      {
        return exportedTypes;
      }
      try
      {
        foreach (var type in assembly.GetExportedTypes())
        {
          if (type.IsClass && !type.IsAbstract)
          {
            if (expectedDerivedTypes == null || !expectedDerivedTypes.Any() || expectedDerivedTypes.Any(t => t.IsAssignableFrom(type)))
            {
              exportedTypes.Add(type);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Trace.TraceError("Assembly '{0}' cannot be asked for exported types. ({1}: '{2}')", assembly.FullName, ex.GetType().Name, ex.Message);
      }
      return exportedTypes;
    }

    internal static IEnumerable<DirectoryInfo> GetComponentDirectoryInfos()
    {
      return _productConditions.GetComponentDirectoryInfos();
    }

    public static bool TryGetBinaryFolder(string componentRelativePath, string componentVersion, out DirectoryInfo binaryDirectory)
    {
      return _productConditions.TryGetBinaryFolder(componentRelativePath, componentVersion, out binaryDirectory);
    }

    public static bool IsCoreComponent(TypeInfo typeInfo)
    {
      return _productConditions.IsCoreComponent(typeInfo);
    }

    public static bool IsCoreComponent(ComponentInfo componentInfo)
    {
      return _productConditions.IsCoreComponent(componentInfo);
    }

    public static bool IsCoreComponent(string componentRelativePath)
    {
      return _productConditions.IsCoreComponent(componentRelativePath);
    }

    public static bool IsCoreComponent(string componentRelativePath, string version)
    {
      return _productConditions.IsCoreComponent(componentRelativePath, version);
    }
  }

  /// <summary>
  /// Pairs a loaded assembly with the component it came from. The one-argument constructor leaves
  /// both component fields null.
  /// </summary>
  public class AssemblyWithComponentInfo
  {
    public string ComponentRelativePath { get; private set; }
    public string ComponentVersion { get; private set; }
    public Assembly Assembly { get; private set; }

    public AssemblyWithComponentInfo(Assembly assembly)
    {
      this.Assembly = assembly;
    }

    public AssemblyWithComponentInfo(Assembly assembly, string componentRelativePath, string componentVersion)
    {
      this.Assembly = assembly;
      this.ComponentRelativePath = componentRelativePath;
      this.ComponentVersion = componentVersion;
    }
  }
}
