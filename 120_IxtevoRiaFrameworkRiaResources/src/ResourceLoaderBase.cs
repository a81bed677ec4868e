using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Xml;
using log4net;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaResources
{
	/// <summary>
	/// Base for resource loaders; the parsed-dictionary caches and locks are static, so every
	/// loader instance shares them.
	/// </summary>
	public abstract class ResourceLoaderBase
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof (ResourceLoaderBase));

		/// <summary>
		/// The lock object for threaded assembly loading collisions
		/// </summary>
		private static readonly object _loadComponentLock = new object();

		/// <summary>
		///   lock object for the configurations slot
		/// </summary>
		private static readonly object _configurationsLockObject = new object();

		/// <summary>
		///   lock object for the resource dictionary collection
		/// </summary>
		private static readonly object _resourceDictionariesLockObject = new object();

		/// <summary>
		///   lock object for the main resource dictionary
		/// </summary>
		protected static readonly object _mergedResourceDictionariesLockObject = new object();

		/// <summary>
		///   Helper collection, to avoid reparsing xaml files each time we need a new resource copy
		/// </summary>
		private static readonly Dictionary<string, ResourceDictionary> _resourceDictionaries =
			new Dictionary<string, ResourceDictionary>();

		/// <summary>
		///   Helper collection for localization resources, to avoid reparsing xaml files each time we need a new resource copy
		/// </summary>
		private static Dictionary<string, ResourceDictionary> _localizationResourceDictionaries =
			new Dictionary<string, ResourceDictionary>();

		public abstract Dictionary<string, XmlDocument> GetContextMenuConfigurations();

		public abstract Dictionary<string, XmlDocument> GetDragDropConfigurations();

		public abstract Dictionary<string, XmlDocument> GetDiagramHandlerConfigurations();

		public abstract Dictionary<string, XmlDocument> GetContextMenuCommands();

		public abstract ResourceDictionary GetApplicationResources();

		public abstract void LoadLocalResources(
			Dictionary<string, Uri> resourcesCollection, 
			string culture, 
			ResourceDictionary resourceDictionary);

		public abstract void LoadResources(string culture, ResourceDictionary resourceDictionary);

		public abstract void LoadResources(
			string culture,
			ResourceDictionary resourceDictionary,
			bool suppressExceptions);

		public abstract void LoadResourceAssemblies(
			IEnumerable<string> availableAssemblies,
			string culture,
			ResourceDictionary resourceDictionary,
			bool suppressExceptions);

		public abstract void LoadComponentAssembliesFromDir(DirectoryInfo directory, string culture);

		/// <summary>
        /// Load component assemblies as special resource
		/// </summary>
		/// <param name="directory"></param>
		/// <param name="culture"></param>
		/// <param name="resourceDictionary"></param>
		/// <param name="suppressExceptions"></param>
		protected abstract void LoadComponentAssembliesFromDir(
			DirectoryInfo directory,
			string culture,
			ResourceDictionary resourceDictionary,
			bool suppressExceptions);

		public abstract void LoadLocalizationAssembliesFromDir(
			DirectoryInfo directory,
			string culture,
			ResourceDictionary resourceDictionary);

		public abstract void LoadLocalizationAssemblies(string culture, ResourceDictionary resourceDictionary);

		public abstract void LoadLocalizationResourcesFromCoreComponents(string culture, ResourceDictionary resourceDictionary);

		public abstract void LoadLocalizationResourcesFromDir(
			DirectoryInfo localizationDirectory,
			string culture,
			ResourceDictionary resourceDictionary);

		public abstract void LoadLocalizationResourcesFromFile(
			FileInfo localizationFile,
			string culture,
			ResourceDictionary resourceDictionary);

		/// <summary>
		/// Checks if given CustomAttributeData is a <see cref="ConfigurationExtensionAttribute"/>,
		/// a non localization <see cref="ResourceExtensionAttribute"/> or a <see cref="ResourceExtensionType.Localization"/>
		/// <see cref="ResourceExtensionAttribute"/> for respective culture
		/// </summary>
		/// <param name="customAttributeData"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		protected static bool IsCorrectResource(CustomAttributeData customAttributeData, string culture)
		{
		    // Names are compared by full name, not by type identity, because attribute data from a
		    // reflection-only load carries types distinct from the runtime ones.
		    if (customAttributeData.Constructor.DeclaringType?.FullName == typeof(ConfigurationExtensionAttribute).FullName)
		        return true;

			if (customAttributeData.Constructor.DeclaringType?.FullName != typeof(ResourceExtensionAttribute).FullName)
				return false;

			// Assumes the attribute's first constructor argument is the ResourceExtensionType; any
			// other signature throws here.
			var currentType = (ResourceExtensionType)customAttributeData.ConstructorArguments[0].Value;
			if (currentType != ResourceExtensionType.Localization)
				return true;

			// A localization attribute counts only when its LocalizationCulture named argument
			// matches the culture exactly (ordinal, case-sensitive).
			if (customAttributeData.NamedArguments == null)
				return false;

			return customAttributeData.NamedArguments.Any((arg) =>
				arg.MemberInfo.Name == nameof(ResourceExtensionAttribute.LocalizationCulture)
				&& arg.TypedValue.Value.ToString() == culture);
		}

		/// <summary>
		/// Check if given CustomAttributeData is destined for localization type resource and for proper culture
		/// </summary>
		/// <param name="customAttributeData"></param>
		/// <returns></returns>
		protected static bool IsCorrectLocalizationResource(CustomAttributeData customAttributeData, string culture)
		{
			// Unlike IsCorrectResource, configuration attributes and non-localization resources
			// are rejected here.
			if (customAttributeData.Constructor.DeclaringType?.FullName != typeof(ResourceExtensionAttribute).FullName)
				return false;

			var currentType = (ResourceExtensionType)customAttributeData.ConstructorArguments[0].Value;
			if (currentType != ResourceExtensionType.Localization)
				return false;

			if (customAttributeData.NamedArguments == null)
				return false;

			return customAttributeData.NamedArguments.Any((arg) =>
				arg.MemberInfo.Name == nameof(ResourceExtensionAttribute.LocalizationCulture)
				&& arg.TypedValue.Value.ToString() == culture);
		}

		/// <summary>
		/// Check if the assembly has any resource with desired attributes
		/// </summary>
		/// <param name="assemblyFileName"></param>
		/// <param name="predicate"></param>
		/// <returns></returns>
		protected static bool IsCorrectResourceAssembly(string assemblyFileName, Func<CustomAttributeData, bool> predicate)
		{
			bool isCorrectResourceAssembly = false;
			var currentDomain = AppDomain.CurrentDomain;

			try
			{
				// The handler lets dependencies of a reflection-only assembly resolve; it is
				// detached in finally so repeated calls do not stack handlers.
				currentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(AssemblyLoader.ReflectionOnlyResolveEventHandler);
				// Any failure to load or inspect the file, such as a non-.NET dll, is swallowed
				// and the assembly reported as not matching.
				var customAttributesData = CustomAttributeData.GetCustomAttributes(
					Assembly.ReflectionOnlyLoadFrom(assemblyFileName));
				foreach (var customAttributeData in customAttributesData)
				{
					// A null predicate matches nothing.
					if (predicate?.Invoke(customAttributeData) ?? false)
					{
						isCorrectResourceAssembly = true;
						break;
					}
				}
			}
			catch (Exception)
			{
				//ignore
			}
			finally
			{
				currentDomain.ReflectionOnlyAssemblyResolve -= AssemblyLoader.ReflectionOnlyResolveEventHandler;
			}
			return isCorrectResourceAssembly;
		}

		protected static void LoadLocalizationResourcesFromAssembly(
			Assembly assembly,
			string culture,
			ResourceDictionary resourceDictionary)
		{
			var attribute = assembly.GetCustomAttributes(
				typeof(ResourceExtensionAttribute),
				false);
			// Only attributes declared directly on the assembly are read, because inherit is
			// false.
			if (attribute.Length == 0)
				return;

			foreach (var config in attribute)
			{
				if (config is ResourceExtensionAttribute resourceExtensionAttributeVariable)
				{
					// Entries with a null ResourcePath or another culture are skipped silently.
					if (resourceExtensionAttributeVariable.Type == ResourceExtensionType.Localization
						&& resourceExtensionAttributeVariable.ResourcePath != null
						&& resourceExtensionAttributeVariable.LocalizationCulture == culture)
					{ 
						LoadExternalLocalizationResourceFromAssembly(
							assembly.GetName(),
							resourceExtensionAttributeVariable.ResourcePath,
							culture,
							resourceDictionary);
					}
				}
			}
		}

		protected static IEnumerable<FileInfo> GetAssemblyFileInfos(DirectoryInfo extensionDirectory)
		{
			var subDirs = extensionDirectory.GetDirectories();

			List<FileInfo> fileInfos = 
				extensionDirectory.GetFiles("*.dll", SearchOption.TopDirectoryOnly).ToList();
			// Subdirectory dlls are added once per component directory that passes the checks, so
			// with several such entries the same file can appear more than once.
			foreach (var parentDirFullName in AssemblyReader.ComponentDirectoryFullNames)
			{
				if (extensionDirectory.FullName == parentDirFullName)
					continue;

				// A directory inside a component directory contributes only its top-level dlls,
				// not its subfolders.
				if (extensionDirectory.FullName.StartsWith(parentDirFullName))
					continue;

				foreach (var subDir in subDirs
					.Where(d => d.FullName != parentDirFullName))
				{
					fileInfos.AddRange(
						subDir.GetFiles("*.dll",
						SearchOption.AllDirectories).ToList());
				}
			}
			return fileInfos;
		}

		/// <summary>
		///  Load external localization file
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="xamlResourcePath"></param>
		protected static void LoadExternalLocalizationResourceFromAssembly(
			AssemblyName assemblyName,
			string xamlResourcePath,
			string culture,
			ResourceDictionary resourceDictionary)
		{
			// Registering the pack scheme once before building component URIs; registering an
			// already known scheme would throw.
			if (!(UriParser.IsKnownScheme("pack")))
			{
				UriParser.Register(
					new GenericUriParser(
						(GenericUriParserOptions.GenericAuthority)),
						"pack",
						-1);
			}

			var uri = new Uri(
				$"/{assemblyName};component/{xamlResourcePath}",
				UriKind.Relative);
			try
			{
				lock (_mergedResourceDictionariesLockObject)
				{
					resourceDictionary.MergedDictionaries.Add(
						GetLocalizationResourceDictionary(assemblyName.ToString(), uri, culture));
				}
			}
			catch (Exception e)
			{
				// A missing localization resource always shows a box; there is no suppress flag
				// and nothing is logged.
				MessageBox.Show(
					$"Localization \n{assemblyName}\n does not contain a resource at \n{xamlResourcePath}\n\nUri: {uri}\n\n{e} - {e.InnerException}",
					"Information",
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk);
			}
		}

		/// <summary>
		/// Load external resource based on <see cref="ResourceExtensionAttribute"/>
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="xamlResourcePath"></param>
		/// <param name="resourceDictionary"></param>
		/// <param name="suppressExceptions"></param>
		protected static void LoadExternalResourceFromAssembly(
			AssemblyName assemblyName,
			string xamlResourcePath,
			ResourceDictionary resourceDictionary,
			bool suppressExceptions)
		{
			if (!(UriParser.IsKnownScheme("pack")))
			{
				UriParser.Register(
					new GenericUriParser(
						(GenericUriParserOptions.GenericAuthority)),
						"pack",
						-1);
			}

			var uri = new Uri(
				$"/{assemblyName};component/{xamlResourcePath}",
				UriKind.Relative);
			try
			{
				lock (_mergedResourceDictionariesLockObject)
				{
					// The cache key is the resource URI, so each resource path from the same
					// assembly gets its own dictionary.
					resourceDictionary.MergedDictionaries.Add(GetResourceDictionary(assemblyName.ToString(), uri));
				}
			}
			catch (Exception e)
			{
				_logger.Error(e.Message, e);
				// The error is logged in both cases; only the message box is suppressed.
				if (suppressExceptions)
					return;

				MessageBox.Show(
					$"Extension \n{assemblyName}\n does not contain a resource at \n{xamlResourcePath}\n\nUri: {uri}",
					"Information",
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk);
			}
		}

		/// <summary>
		/// Tries to load an external resource from the assembly
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="xamlResourcePath"></param>
		/// <param name="resourceDictionary"></param>
		protected static bool TryLoadExternalResourceFromAssembly(
			AssemblyName assemblyName,
			string xamlResourcePath,
			ResourceDictionary resourceDictionary)
		{
			if (!(UriParser.IsKnownScheme("pack")))
			{
				UriParser.Register(
					new GenericUriParser(
						(GenericUriParserOptions.GenericAuthority)),
						"pack",
						-1);
			}

			var uri = new Uri(
				$"/{assemblyName};component/{xamlResourcePath}",
				UriKind.Relative);
			try
			{
				lock (_mergedResourceDictionariesLockObject)
				{
					// Same as LoadExternalResourceFromAssembly but reports failure through the
					// return value instead of logging or showing a box.
					resourceDictionary.MergedDictionaries.Add(GetResourceDictionary(assemblyName.ToString(), uri));
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Load external configurations from the manifest resources of the assembly
		/// </summary>
		/// <param name="assembly"></param>
		/// <param name="configurationPath">Internal configuration path</param>
		/// <param name="configurationSlot"></param>
		protected static void LoadExternalConfigurationFromAssembly(
			Assembly assembly,
			string configurationPath,
			Dictionary<string, XmlDocument> configurationSlot)
		{
			try
			{
				var resources = assembly.GetManifestResourceNames();
				foreach (var resource in resources)
				{
					// Substring match, so every manifest resource containing the path is loaded;
					// each replaces the last under the same assembly key, leaving the final match.
					if (resource.Contains(configurationPath))
					{
						var stream = assembly.GetManifestResourceStream(resource);
						if (stream != null)
						{
							var document = new XmlDocument();
							// XmlDocument load errors are ignored, leaving the slot unchanged for
							// that resource.
							lock (_configurationsLockObject)
							{
								try
								{
									document.Load(stream);
									var assemblyName = assembly.GetName().ToString();
									if (configurationSlot.ContainsKey(assemblyName))
										configurationSlot.Remove(assemblyName);

									configurationSlot.Add(assemblyName, document);
								}
								catch (Exception)
								{
									// ignored
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Rethrow keeps the original stack; the outer catch adds no handling.
				throw;
			}
		}

		/// <summary>
		///   Gets the resource dictionary
		/// </summary>
		/// <returns></returns>
		protected static ResourceDictionary GetResourceDictionary(string dictionaryName, Uri dictionaryUri)
		{
			lock (_resourceDictionariesLockObject)
			{
				// Check and insert happen under one lock so two threads cannot both parse the same
				// URI; a failed cast stores null and returns it.
				string key = dictionaryUri.ToString();
				if (!_resourceDictionaries.ContainsKey(key))
				{
					lock (_loadComponentLock)
					{
						_resourceDictionaries[key] = Application.LoadComponent(dictionaryUri) as ResourceDictionary;
					}
				}
				return _resourceDictionaries[key];
			}
		}

		/// <summary>
		///   Gets the localization resource dictionary
		/// </summary>
		/// <returns></returns>
		protected static ResourceDictionary GetLocalizationResourceDictionary(
			string dictionaryName,
			Uri dictionaryUri,
			string culture)
		{
			var resourceDictionary = new ResourceDictionary();
			string key = dictionaryUri.ToString();
			// Keyed by URI rather than assembly name, so one assembly can supply several
			// localization files; the check and load happen outside the dictionary lock.
			if (!_localizationResourceDictionaries.ContainsKey(key))
			{
				// A null result from the cast is not cached and is returned, which makes
				// MergedDictionaries.Add throw in the caller.
				resourceDictionary = Application.LoadComponent(dictionaryUri) as ResourceDictionary;
				if (resourceDictionary != null)
				{
					lock (_loadComponentLock)
					{
						_localizationResourceDictionaries[key] = resourceDictionary;
					}
				}
			}
			else
			{
				resourceDictionary = _localizationResourceDictionaries[key];
			}
			return resourceDictionary;
		}

		/// <summary>
		///   Unloads the localization resources
		/// </summary>
		/// <returns></returns>
		protected static void UnloadLocalizationResources(string culture, ResourceDictionary resourceDictionary)
		{
			// Only dictionaries still in the cache are removed from the target; the culture
			// argument is not used.
			foreach (var dictionaryUri in _localizationResourceDictionaries)
			{
				if (dictionaryUri.Value != null
					&& resourceDictionary.MergedDictionaries.Contains(dictionaryUri.Value))
				{
					resourceDictionary.MergedDictionaries.Remove(dictionaryUri.Value);
				}
			}
			// Replacing the cache forces the next culture load to reparse its files rather than
			// reuse the old instances.
			_localizationResourceDictionaries = new Dictionary<string, ResourceDictionary>();
		}
	}
}
