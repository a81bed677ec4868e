/*
 * Finds and loads assemblies that contain concrete classes implementing or deriving from given
 * types. A candidate file is first opened reflection-only and scanned, and only a match is then
 * loaded for execution. Both load paths hook the app domain's resolve events. Those events look
 * for a dependency's file first in the base directory and then in the appended assembly
 * directories, and remember hits and misses by requested name. The AppendAssemblyPaths methods
 * fill the directory list and record every file in it in a shared set; the resolver accepts only
 * files from that set, so a directory must be appended before a load that needs it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaAssemblyService
{
  public static class AssemblyLoader
  {
    /// <summary>
    /// Runs before any member is used, so base-directory files are accepted from the first resolve.
    /// The base directory itself is not put into _assemlbyPaths because ResolveAssembly probes it
    /// separately, ahead of the appended directories.
    /// </summary>
    static AssemblyLoader()
    {
      // initialize found assemblies with the assemblies of the base directory
      AddAssembliesFromDirectory(new DirectoryInfo(AssemblyReader.BaseDirectoryFullName));
    }

    private static readonly object _assemlbyPathsLockObject = new object();
    /// <summary>
    /// Full names of the appended directories, searched after the base directory in no defined
    /// order. Checks and adds happen under _assemlbyPathsLockObject, so each directory is stored
    /// once.
    /// </summary>
    private static readonly ConcurrentBag<string> _assemlbyPaths = new ConcurrentBag<string>();

    private static readonly object _assemblyFileNamesLockObject = new object();
    /// <summary>
    /// Positive cache mapping a requested assembly full name to the file that satisfied it. It is
    /// guarded by its own lock because a Dictionary is not thread-safe.
    /// </summary>
    private static readonly Dictionary<string, string> _assemblyFileNames = new Dictionary<string, string>();

    private static readonly object _notFoundAssemblyFileNamesLockObject = new object();
    /// <summary>
    /// Negative cache of requested names that no file satisfied. Entries are never removed, so a
    /// name stays unresolved even if a directory holding it is appended later.
    /// </summary>
    private static readonly List<string> _notFoundAssemblyFileNames = new List<string>();

    /// <summary>
    /// Full paths of the .dll and .exe files found in the base directory and in each appended
    /// directory. The resolver rejects any file outside this set, even if the file exists on disk.
    /// </summary>
    private static readonly ConcurrentBag<string> _foundAssembliesInBaseDirRecusrively = new ConcurrentBag<string>();

    /// <summary>
    /// One file is probed and loaded at a time, whoever asks: under Mono two scans at once (217's
    /// initializer runs its two factories' scans in parallel) aborted the runtime while loading
    /// reflection-only ("cannot increment a ref with value 0").
    /// </summary>
    private static readonly object _loadLockObject = new object();

    /// <summary>
    /// Returns true with the loaded assembly when the file contains a matching concrete class, or
    /// when expectedDerivedTypes is null or empty, in which case the file is loaded unchecked.
    /// Invalid arguments throw before the lock is taken; load failures are traced and return false
    /// with loadedAssembly null.
    /// </summary>
    internal static bool LoadAssemblyIfDerivedTypeFound(string assemblyFileName, Type[] expectedDerivedTypes, out Assembly loadedAssembly)
    {
      loadedAssembly = null;

      if (string.IsNullOrEmpty(assemblyFileName))
      {
        throw new ArgumentException("transformationAssembly must not be null or empty.");
      }
      if (!File.Exists(assemblyFileName))
      {
        throw new FileNotFoundException(string.Format("Assembly {0} not found.", assemblyFileName));
      }

      var domain = AppDomain.CurrentDomain;
      // The lock covers the whole try/catch/finally, so subscribing, probing, loading and
      // unsubscribing happen for one file at a time across all callers.
      lock (_loadLockObject)
      try
      {
        domain.AssemblyResolve += ResolveEventHandler;

        // Reads the identity from the file's manifest without loading the file, so Assembly.Load
        // below can request it by full name.
        var reflectionOnlyAssemblyName = AssemblyName.GetAssemblyName(assemblyFileName);

        var containsDerivedType = false;

        if (expectedDerivedTypes != null && expectedDerivedTypes.Any())
        {
          containsDerivedType = CheckAssemblyForDerivedTypes(assemblyFileName, expectedDerivedTypes);
        }
        else
        {
          containsDerivedType = true;
        }

        if (containsDerivedType)
        {
          Trace.TraceInformation(string.Format("Loading Assembly {0} from {1}", reflectionOnlyAssemblyName.FullName, assemblyFileName));

          // Loading by name lets the runtime's own probing answer first; ResolveEventHandler is
          // only consulted when that probing fails.
          loadedAssembly = Assembly.Load(reflectionOnlyAssemblyName);
        }
      }
      catch (BadImageFormatException ex)
      {
        // E.g. 64-bit environment but assemly was compiled for Any CPU
        Trace.TraceWarning("Assembly '{0}' cannot be loaded. ({1}: '{2}')", assemblyFileName, ex.GetType().Name, ex.Message);
      }
      catch (Exception ex)
      {
        Trace.TraceError("Assembly '{0}' cannot be loaded. ({1}: '{2}')", assemblyFileName, ex.GetType().Name, ex.Message);
      }
      finally
      {
        // Removes the handler on every path, failures included, so it does not stay attached to
        // the domain after this call.
        domain.AssemblyResolve -= ResolveEventHandler;
      }
      return loadedAssembly != null;
    }

    /// <summary>
    /// Opens the file in the reflection-only context, where no code runs, and returns true at the
    /// first concrete class that implements an expected interface or has an expected class among
    /// its ancestors. Any exception, for example a type that cannot be loaded while GetTypes lists
    /// them, is traced and counted as no match.
    /// </summary>
    private static bool CheckAssemblyForDerivedTypes(string assemblyFileName, Type[] expectedDerivedTypes)
    {
      var domain = AppDomain.CurrentDomain;

      try
      {
        // Reflection-only loads do not raise AssemblyResolve, so the candidate's dependencies are
        // resolved through this separate event while GetTypes and GetInterfaces reach into them.
        domain.ReflectionOnlyAssemblyResolve += ReflectionOnlyResolveEventHandler;

        var reflectionOnlyAssembly = Assembly.ReflectionOnlyLoadFrom(assemblyFileName);
        // Prefilter: types are scanned only if the candidate references an expected type's
        // assembly or is that assembly itself; otherwise it cannot contain a match.
        if (CheckAssemblyForDerivedTypesReferences(reflectionOnlyAssembly, expectedDerivedTypes) ||
            CheckAssemblyForDerivedTypes(reflectionOnlyAssembly, expectedDerivedTypes))
        {
          // Assembly has a reference to Assembly of expected derived types.
          // check if it contains correcting derived type
          foreach (var type in reflectionOnlyAssembly.GetTypes())
          {
            if (type.IsClass && !type.IsAbstract)
            {
              foreach (var derivedType in expectedDerivedTypes)
              {
                // test if interface is implemented
                if (derivedType.IsInterface)
                {
                  foreach (var interfaceType in type.GetInterfaces())
                  {
                    if (interfaceType.FullName == derivedType.FullName && 
                      IsAssemblyCorrect(derivedType.Assembly.GetName(), interfaceType.Assembly.GetName(), derivedType.Assembly.GlobalAssemblyCache))
                    {
                      return true;
                    }
                  }
                }
                // test if type is derived
                else 
                {
                  // Walks every ancestor up to the root, so indirect derivation matches. The walk
                  // starts at the base type, so the class itself is never compared.
                  for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                  {
                    if (baseType.FullName == derivedType.FullName &&
                      IsAssemblyCorrect(derivedType.Assembly.GetName(), baseType.Assembly.GetName(), derivedType.Assembly.GlobalAssemblyCache))
                    {
                      return true;
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Trace.TraceError("Failed to check Assembly '{0}' for derived types. ({1}: '{2}')", assemblyFileName, ex.GetType().Name, ex.Message);
      }
      finally
      {
        domain.ReflectionOnlyAssemblyResolve -= ReflectionOnlyResolveEventHandler;
      }
      return false;
    }

    private static bool CheckAssemblyForDerivedTypesReferences(Assembly reflectionOnlyAssembly, Type[] expectedDerivedTypes)
    {
      var hasDerivedType = false;

      var referencedAssemblyNames = GetAssemblyFullNamesFromTypes(expectedDerivedTypes);

      var referencedAssemblies = reflectionOnlyAssembly.GetReferencedAssemblies();
      foreach (var referencedAssemblyName in referencedAssemblies)
      {
        hasDerivedType = referencedAssemblyNames.Any(assName => IsAssemblyCorrect(referencedAssemblyName, assName));
        if (hasDerivedType)
        {
          break;
        }
      }
      return hasDerivedType;
    }

    /// <summary>
    /// Covers the case where the candidate is the expected types' own assembly, which has no
    /// reference to itself. Here the candidate's name is the searched one.
    /// </summary>
    private static bool CheckAssemblyForDerivedTypes(Assembly reflectionOnlyAssembly, Type[] expectedDerivedTypes)
    {
      var referencedAssemblyNames = GetAssemblyFullNamesFromTypes(expectedDerivedTypes);

      return (referencedAssemblyNames.Any(assName => IsAssemblyCorrect(reflectionOnlyAssembly.GetName(), assName)));
    }

    /// <summary>
    /// Builds the names the two prefilters compare against, taken from each expected type's
    /// assembly.
    /// </summary>
    private static IEnumerable<AssemblyName> GetAssemblyFullNamesFromTypes(Type[] types)
    {
      var assemblyNames = new List<AssemblyName>();
      foreach (var expDerivedType in types)
      {
        var assName = expDerivedType.Assembly.GetName();
        if (!assemblyNames.Contains(assName))
        {
          assemblyNames.Add(assName);
        }
      }
      return assemblyNames;
    }
    
    /// <summary>
    /// Resolves dependencies of reflection-only loads. A file found by ResolveAssembly is loaded
    /// from its path. If no file is found, or that load throws, the code falls back to
    /// ReflectionOnlyLoad by display name, which finds assemblies the runtime can locate on its
    /// own, such as GAC ones.
    /// </summary>
    public static Assembly ReflectionOnlyResolveEventHandler(object sender, ResolveEventArgs args)
    {
      var assemblyFileName = ResolveAssembly(args);
      Assembly loadedAssembly = null;
      if (!string.IsNullOrEmpty(assemblyFileName))
      {
        try
        {
          loadedAssembly = Assembly.ReflectionOnlyLoadFrom(assemblyFileName);
        }
        catch (Exception)
        {
          // ignore exceptions
        }
      }
      return loadedAssembly ?? Assembly.ReflectionOnlyLoad(args.Name);
    }

    /// <summary>
    /// Counterpart for execution loads. It returns null when no file is found, which leaves the
    /// runtime's failed load in place.
    /// </summary>
    public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
    {
      var assemblyFileName = ResolveAssembly(args);
      Assembly loadedAssembly = null;
      if (!string.IsNullOrEmpty(assemblyFileName))
      {
        loadedAssembly = Assembly.LoadFrom(assemblyFileName);
      }
      return loadedAssembly;
    }

    /// <summary>
    /// Memoizes the probe by the exact requested name string. A hit returns the cached path, and a
    /// known miss returns string.Empty without touching the disk again. The probe itself runs
    /// outside both locks.
    /// </summary>
    private static string ResolveAssembly(ResolveEventArgs args)
    {
      string assemblyFileName;

      lock (_assemblyFileNamesLockObject)
      {
        if (_assemblyFileNames.ContainsKey(args.Name))
        {
          return _assemblyFileNames[args.Name];
        }
      }

      lock (_notFoundAssemblyFileNamesLockObject)
      {
        if (_notFoundAssemblyFileNames.Contains(args.Name))
        {
          return string.Empty;
        }
      }

      if (ResolveAssembly(args, out assemblyFileName))
      {
        lock (_assemblyFileNamesLockObject)
        {
          _assemblyFileNames[args.Name] = assemblyFileName;
        }
      }
      else
      {
        lock (_notFoundAssemblyFileNamesLockObject)
        {
          _notFoundAssemblyFileNames.Add(args.Name);
        }
      }

      return assemblyFileName;
    }

    private static bool ResolveAssembly(ResolveEventArgs args, out string assemblyFileName)
    {
      assemblyFileName = string.Empty;
      // Parsing args.Name yields the simple name used to build file names, plus the version,
      // culture and token used for matching.
      var assemblyName = new AssemblyName(args.Name);


      var dllFilePath = string.Format("{0}.dll", Path.Combine(AssemblyReader.BaseDirectoryFullName, assemblyName.Name));
      var exeFilePath = string.Format("{0}.exe", Path.Combine(AssemblyReader.BaseDirectoryFullName, assemblyName.Name));
      if (IsAssemblyCorrect(assemblyName, dllFilePath))
      {
        assemblyFileName = dllFilePath;
      }
      else if (IsAssemblyCorrect(assemblyName, exeFilePath))
      {
        assemblyFileName = exeFilePath;
      }
      else
      {
        // Uses the same lock as AddDirectoriesToAssemblyPaths and holds it for the whole directory
        // loop.
        lock (_assemlbyPathsLockObject)
        {
          foreach (var dir in _assemlbyPaths)
          {
            dllFilePath = string.Format(@"{0}\{1}.dll", dir, assemblyName.Name);
            exeFilePath = string.Format(@"{0}\{1}.exe", dir, assemblyName.Name);

            if (IsAssemblyCorrect(assemblyName, dllFilePath))
            {
              assemblyFileName = dllFilePath;
              break;
            }

            if (IsAssemblyCorrect(assemblyName, exeFilePath))
            {
              assemblyFileName = exeFilePath;
              break;
            }
          }
        }
      }
      return !string.IsNullOrEmpty(assemblyFileName);
    }

    /// <summary>
    /// The path must be in the found-files set. Then, if the request carries a version, the file's
    /// identity must pass the version rules; without a version only the simple names are compared.
    /// An unreadable file counts as no match.
    /// </summary>
    private static bool IsAssemblyCorrect(AssemblyName searchedAssemblyName, string foundAssemblyFile)
    {
      if (!_foundAssembliesInBaseDirRecusrively.Contains(foundAssemblyFile))
      {
        return false;
      }

      try
      {
        if (searchedAssemblyName.Version != null)
        {
          var foundAssemblyName = AssemblyName.GetAssemblyName(foundAssemblyFile);
          return IsAssemblyCorrect(searchedAssemblyName, foundAssemblyName);
        }
        else
        {
          return searchedAssemblyName.Name == AssemblyName.GetAssemblyName(foundAssemblyFile).Name;
        }
      }
      catch (Exception)
      {
        //ignore exceptions
        return false;
      }
    }

    private static bool IsAssemblyCorrect(AssemblyName searchedAssemblyName, AssemblyName foundAssemblyName)
    {
      return IsAssemblyCorrect(searchedAssemblyName, foundAssemblyName, false);
    }

    private static bool IsAssemblyCorrect(AssemblyName searchedAssemblyName, AssemblyName foundAssemblyName, bool ignoreBuildAndRevisionNumber)
    {
      if (searchedAssemblyName.Name != foundAssemblyName.Name)
      {
        return false;
      }

      if (!searchedAssemblyName.CultureInfo.Equals(foundAssemblyName.CultureInfo))
      {
        return false;
      }

      // foundAssemblyName not greater than searched assembly
      if (searchedAssemblyName.Version.Major != foundAssemblyName.Version.Major ||
          searchedAssemblyName.Version.Minor != foundAssemblyName.Version.Minor ||
          (searchedAssemblyName.Version > foundAssemblyName.Version && !ignoreBuildAndRevisionNumber))
      {
        return false;
      }

      var token = searchedAssemblyName.GetPublicKeyToken();
      var foundPublicKeyToken = foundAssemblyName.GetPublicKeyToken();
      if (token.Length != foundPublicKeyToken.Length)
      {
        return false;
      }

      return (!token.Where((t, i) => t != foundPublicKeyToken[i]).Any());
    }
    
    /// <summary>
    /// Scans every component directory in parallel into a thread-safe bag, then registers the
    /// collected directories one by one.
    /// </summary>
    public static void AppendAssemblyPathsFromAvailableComponents()
    {
      var directoriesAsStrings = new ConcurrentBag<DirectoryInfo>();

      System.Threading.Tasks.Parallel.ForEach(AssemblyReader.GetComponentDirectoryInfos(), dir =>
      {
        AddBinaryDirWithSubDirsToList(dir, directoriesAsStrings, true);
      });

      AddDirectoriesToAssemblyPaths(directoriesAsStrings);
    }

    /// <summary>
    /// Each key names an appSettings entry holding semicolon-separated paths relative to the base
    /// directory, and only paths that exist are scanned. A missing key or any other error ends that
    /// key's work silently. Example: "Lib;Tools" scans the base directory's Lib and Tools folders.
    /// </summary>
    public static void AppendAssemblyPaths(IEnumerable<string> assemblyPathsConfigKeys)
    {
      if (assemblyPathsConfigKeys == null)
      {
        return;
      }

      var foundDirectories = new ConcurrentBag<DirectoryInfo>();

      var appSettingsReader = new System.Configuration.AppSettingsReader();

      System.Threading.Tasks.Parallel.ForEach(assemblyPathsConfigKeys, configKey =>
      {
        try
        {
          string keyValue = (string)appSettingsReader.GetValue(configKey, typeof(string));
          foreach (var subPath in keyValue.Split(';'))
          {
            var additionalPath = Path.Combine(AssemblyReader.BaseDirectoryFullName, subPath);
            if (Directory.Exists(additionalPath))
            {
              // Only the third-party key scans past Bin folders into all subfolders.
              bool stopReadingIfBinDirFound = configKey != AssemblyReader.THIRD_PARTY_PATHS_CONFIG_KEY;
              AddBinaryDirWithSubDirsToList(new DirectoryInfo(additionalPath), foundDirectories, stopReadingIfBinDirFound);
            }
          }
        }
        catch (Exception) { }
      });

      AddDirectoriesToAssemblyPaths(foundDirectories);
    }

    /// <summary>
    /// Only components whose Bin folder is found for their relative path and version string are
    /// registered; each is scanned with stop-at-Bin on.
    /// </summary>
    public static void AppendAssemblyPaths(IEnumerable<ComponentInfo> componentInfos)
    {
      foreach (var coreComponent in componentInfos)
      {
        DirectoryInfo binaryDirectory;
        var path = coreComponent.ComponentRelativePath;
        var version = coreComponent.ComponentVersionString;
        if (AssemblyReader.TryGetBinaryFolder(path, version, out binaryDirectory))
        {
          AppendAssemblyPaths(binaryDirectory);
        }
      }
    }

    public static void AppendAssemblyPaths(DirectoryInfo directoryInfo)
    {
      AppendAssemblyPaths(directoryInfo, true);
    }

    /// <summary>
    /// Collects the tree's assembly folders and registers the ones not seen before.
    /// </summary>
    public static void AppendAssemblyPaths(DirectoryInfo directoryInfo, bool stopReadingIfBinDirFound)
    {
      var directories = new ConcurrentBag<DirectoryInfo>();
      AddBinaryDirWithSubDirsToList(directoryInfo, directories, stopReadingIfBinDirFound);
      AddDirectoriesToAssemblyPaths(directories);
    }

    /// <summary>
    /// Picks folders that hold assemblies. A folder equal to a component directory is skipped. A
    /// folder inside a component contributes itself if it is Bin, else its Bin child, and is never
    /// descended. Elsewhere, with stopReadingIfBinDirFound, a Bin child ends the descent and only
    /// Bin is taken; otherwise the folder is taken if it has assemblies and every subfolder is
    /// visited. Example: Lib containing Bin yields only Lib's Bin with the flag, and Lib, its Bin
    /// and deeper folders without it.
    /// </summary>
    private static void AddBinaryDirWithSubDirsToList(DirectoryInfo dirInfo, ConcurrentBag<DirectoryInfo> directories, bool stopReadingIfBinDirFound)
    {
      if (dirInfo == null)
      {
        return;
      }
      if (AssemblyReader.ComponentDirectoryFullNames.Any(dirAsString => dirInfo.FullName == dirAsString))
      {
        return;
      }

      // Exact, case-sensitive name match, so a folder named "bin" is not treated as the Bin
      // folder.
      var binDirInfo = dirInfo.GetDirectories().FirstOrDefault(dir => dir.Name == AssemblyReader.BIN_DIRECTORY);
      if (AssemblyReader.ComponentDirectoryFullNames.Any(dirAsString => dirInfo.FullName.StartsWith(dirAsString)))
      {
        // we are in a componenten so we want to read assemblies out of binary folder first.
        // if there is no binary folder and if the component contains assemblies we want to read these assemblies.
        if (dirInfo.Name == AssemblyReader.BIN_DIRECTORY && HasAssemblies(dirInfo))
        {
          directories.Add(dirInfo);
        }
        else if (binDirInfo != null && HasAssemblies(binDirInfo))
        {
          directories.Add(binDirInfo);
        }

        //Don't search sub directories, because all assemblies are found.
        return;
      }

      if (stopReadingIfBinDirFound && binDirInfo != null)
      {
        if (HasAssemblies(binDirInfo))
        {
          directories.Add(binDirInfo);
        }
        // if there is a bin directory stop reading sub directories
        return;
      }

      if (HasAssemblies(dirInfo))
      {
        directories.Add(dirInfo);
      }
      foreach (var subDir in dirInfo.GetDirectories())
      {
        AddBinaryDirWithSubDirsToList(subDir, directories, stopReadingIfBinDirFound);
      }
    }
    
    /// <summary>
    /// Looks only at files directly in the folder, not in subfolders.
    /// </summary>
    private static bool HasAssemblies(DirectoryInfo dirInfo)
    {
      return dirInfo.GetFiles("*.dll").Any() || dirInfo.GetFiles("*.exe").Any();
    }

    /// <summary>
    /// Checking and adding happen under the lock so each full path is stored once. Only newly
    /// stored directories have their files registered, and that registration runs outside the lock.
    /// </summary>
    private static void AddDirectoriesToAssemblyPaths(IEnumerable<DirectoryInfo> directories)
    {
      foreach (var dir in directories)
      {
        var newAssemblyFound = false;
        lock (_assemlbyPathsLockObject)
        {
          if (!_assemlbyPaths.Contains(dir.FullName))
          {
            newAssemblyFound = true;
            _assemlbyPaths.Add(dir.FullName);
          }
        }

        if (newAssemblyFound)
        {
          AddAssembliesFromDirectory(dir);
        }
      }
    }

    /// <summary>
    /// Registers only the folder's top-level files. An unreadable folder registers nothing, but its
    /// path stays in _assemlbyPaths.
    /// </summary>
    private static void AddAssembliesFromDirectory(DirectoryInfo directory)
    {
      try
      {
        foreach (var file in directory.GetFilesByExtensions(".dll", ".exe"))
        {
          _foundAssembliesInBaseDirRecusrively.Add(file.FullName);
        }
      }
      catch (Exception) { } // Cannot do anything 
    }

    /// <summary>
    /// Extension method. Each extension must include the dot and match FileInfo.Extension exactly,
    /// case included, so X.DLL is not returned for ".dll".
    /// </summary>
    public static IEnumerable<FileInfo> GetFilesByExtensions(this DirectoryInfo dir, params string[] extensions)
    {
      if (extensions == null)
        return Enumerable.Empty<FileInfo>();
      return dir.EnumerateFiles().Where(f => extensions.Contains(f.Extension));
    }
  }
}
