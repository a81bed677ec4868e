/*
 * Loads a culture-specific localization assembly and merges its Resources.xaml into the
 * application resources. It also resolves keys against those resources. LoadResourceManager must
 * run before GetLocalizedString, which searches Application.Current. Loaded dictionaries are
 * cached statically by assembly name, so the same assembly is only parsed once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector
{
	public class LinkConnectorLocalizationService
	{
		public static LinkConnectorLocalizationService Instance = new LinkConnectorLocalizationService();

		private const string LocalizationResourceFileName = "Resources.xaml";

		private ResourceDictionary _resourceDictionary;

		/// <summary>
		/// Guards writes to the shared static dictionary cache.
		/// </summary>
		private static readonly object _loadComponentLock = new object();

		private object _localizationResources;

		private static Dictionary<string, ResourceDictionary> _localizationResourceDictionaries = new Dictionary<string, ResourceDictionary>();

		public ResourceDictionary ResourceDictionary
		{
			get { return _resourceDictionary; }
		}

		/// <summary>
		/// Returns null for a null key or an unknown key. Non-string resources are returned via
		/// ToString().
		/// </summary>
		public string GetLocalizedString(string localizationKey)
		{
			if (localizationKey == null)
				return null;

			Application app = Application.Current;

			object[] args = null;

			// A message key has the form "_MESSAGE_|Key|arg1|arg2". The second part becomes the
			// lookup key and the rest become format arguments. For example, "_MESSAGE_|K|a|b"
			// looks up K with the arguments "a" and "b".
			if (localizationKey.StartsWith("_MESSAGE_"))
			{
				string[] arr = localizationKey.Split(Convert.ToChar("|"));
				localizationKey = arr[1];
				if (arr.Length > 2)
				{
					args = new List<object>(arr).GetRange(2, arr.Length - 2).ToArray();
				}
			}

			object retval = app.TryFindResource(localizationKey);
			if (args != null && retval != null)
			{
				// If the format fails, for example because there are fewer arguments than
				// placeholders, the unformatted resource text is kept.
				try
				{
					retval = string.Format((string) retval, args);
				}
				catch(Exception)
				{
				}
			}

			if (retval == null)
				return null;

			if (retval is string)
			{
				// Runs of two or more spaces collapse to one.
				Regex reg = new Regex(@"[ ]{2,}", RegexOptions.None);
				retval = reg.Replace((string) retval, " ");
				string nbsp = Convert.ToChar(160).ToString(CultureInfo.InvariantCulture);
				// The last space becomes a non-breaking space, so the final word never wraps
				// alone. "Open the  file" becomes "Open the file", with a non-breaking space
				// before "file".
				retval = Regex.Replace((string) retval, @" (?=[^ ]*$)", nbsp);
			}

			return retval.ToString();
		}

		public void LoadResourceManager()
		{
			// Any failure, such as a missing directory, is swallowed and leaves the application
			// resources unchanged.
			try
            {
                string commonAssemblyPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Objectif\Components\LinkConnectorComponent\Bin");
				DirectoryInfo localizationDirInfo = new DirectoryInfo(commonAssemblyPath);
				LoadLocalizationAssembliesFromDir(localizationDirInfo, Application.Current.Resources);
			}
			catch(Exception)
			{
			}
		}

		private void LoadLocalizationAssembliesFromDir(DirectoryInfo directory, ResourceDictionary resourceDictionary)
		{
			List<FileInfo> localizationResouceFiles;

			// A "de-DE" UI culture picks *.de-DE.dll, and every other culture picks *.en-US.dll.
			// Only the first matching file is loaded.
			if(Thread.CurrentThread.CurrentUICulture.Name == "de-DE")
			{
				localizationResouceFiles = directory.GetFiles("*.de-DE.dll", SearchOption.TopDirectoryOnly).ToList();
			}
			else
			{
				localizationResouceFiles = directory.GetFiles("*.en-US.dll", SearchOption.TopDirectoryOnly).ToList();
			}

			if (localizationResouceFiles == null || localizationResouceFiles.Count == 0) 
				return;

			AssemblyName assemblyName = AssemblyName.GetAssemblyName(localizationResouceFiles[0].FullName);
			Assembly assembly = AppDomain.CurrentDomain.Load(assemblyName);
			LoadExternalLocalizationResourceFromAssembly(assembly.GetName(), resourceDictionary);
		}

		private void LoadExternalLocalizationResourceFromAssembly(AssemblyName assemblyName, ResourceDictionary resourceDictionary)
		{
			// Registering a scheme that is already known throws, so the parser is only added when
			// "pack" is not yet registered.
			if (!UriParser.IsKnownScheme("pack"))
			{
				UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
			}

            // Builds a component URI such as "/<assembly full name>;component/Resources.xaml".
            Uri uri = new Uri(string.Format("/{0};component/{1}", assemblyName, LocalizationResourceFileName), UriKind.Relative);

			try
			{
				resourceDictionary.MergedDictionaries.Add(GetLocalizationResourceDictionary(assemblyName.ToString(), uri));
			}
			catch (Exception e)
			{
				// A load failure is reported in a message box instead of being thrown.
				MessageBox.Show(string.Format("Localization \n{0}\n does not contain a resource at \n{1}\n\nUri: {2}\n\n{3} - {4}", assemblyName, LocalizationResourceFileName, uri, e, e.InnerException), "Information",
					MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}

		protected static ResourceDictionary GetLocalizationResourceDictionary(string dictionaryName, Uri dictionaryUri)
		{
			ResourceDictionary dict = new ResourceDictionary();
			// On a cache miss, a loaded object that is not a ResourceDictionary yields null and is
			// not cached.
			if (!_localizationResourceDictionaries.ContainsKey(dictionaryName))
			{
				dict = Application.LoadComponent(dictionaryUri) as ResourceDictionary;
				if (dict != null)
				{
					lock (_loadComponentLock)
					{
						_localizationResourceDictionaries[dictionaryName] = dict;
					}
				}
			}
			else
				dict = _localizationResourceDictionaries[dictionaryName];

			return dict;
		}
	}
}
