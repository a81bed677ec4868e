/*
 * Imports a license bundled with the application and reads product details from the entry
 * assembly. Every public Activate overload funnels into the private ActivateTemporaryLicense. That
 * method picks a key prefix from the license kind and gathers matching keys from a resource
 * dictionary. It walks versions downward to find the newest key at or below the requested one,
 * treats that key's value as a manifest resource name, and imports that resource's bytes through
 * LicenseContainerService.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.License
{
	public static class LicenseActivation
	{
		private enum TemporaryLicenseKind
		{
			Trial,
			Temporary,
			PersonalEdition
		}

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(LicenseActivation));

		/// <summary>
		/// Major, minor and company come from the entry assembly's file version info, and the
		/// product name from its AssemblyProductAttribute. Throws when that attribute is missing or
		/// its Product is empty.
		/// </summary>
		public static void GetProductInformation(out string companyName, out string productName,
		out int majorVersion, out int minorVersion)
		{
			var executingAssembly =
				FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			majorVersion = executingAssembly.ProductMajorPart;
			minorVersion = executingAssembly.ProductMinorPart;
			companyName = executingAssembly.CompanyName;

			if (Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false).FirstOrDefault() is AssemblyProductAttribute productAttribute && !string.IsNullOrEmpty(productAttribute.Product))
			{
				productName = productAttribute.Product;
				return;
			}

			throw new Exception("Failed to read product informations to activate license.");
		}

		#region ActivateTemporaryLicense

		/// <summary>
		/// Gathers the string keys that match predicate from the dictionary and, recursively, from
		/// all its merged dictionaries. Non-string keys are skipped, and Distinct removes keys
		/// defined in more than one dictionary.
		/// </summary>
		private static IEnumerable<string> GetAllResourceKeys(ResourceDictionary resourceDictionary, Func<string, bool> predicate) {
			var keys = resourceDictionary.Keys.OfType<string>().Where(predicate).ToList();
			foreach (ResourceDictionary resourceDictionaryMergedDictionary in resourceDictionary.MergedDictionaries)
			{
				keys.AddRange(GetAllResourceKeys(resourceDictionaryMergedDictionary, predicate));
			}

			return keys.Distinct();
		}

		/// <summary>
		/// Depth-first lookup that checks the dictionary's own entries before its merged
		/// dictionaries, in order, and returns the first match.
		/// </summary>
		private static bool TryGetResource(ResourceDictionary resourceDictionary, string key, out object value)
		{
			value = null;
			if (resourceDictionary.Contains(key))
			{
				value = resourceDictionary[key];
				return true;
			}

			foreach (ResourceDictionary rd in resourceDictionary.MergedDictionaries)
				if (TryGetResource(rd, key, out value))
					return true;
			return false;
		}
		
		public static void ActivatePersonalEdition(string productName, int major, int minor)
		{
			// A null assembly makes the key lookup use Application.Current.Resources, and the
			// license file is then searched only in this assembly.
			ActivatePersonalEdition(productName, major, minor, null);
		}

		/// <param name="licenseResourceAssembly">Assembly where the fallback license resource can be found</param>
		public static void ActivatePersonalEdition(string productName, int major, int minor, Assembly licenseResourceAssembly)
		{
			ActivateTemporaryLicense(productName, major, minor, TemporaryLicenseKind.PersonalEdition, licenseResourceAssembly);
		}

		public static void ActivateTrial(string productName, int major, int minor)
		{
			ActivateTrial(productName, major, minor, null);
		}

		/// <param name="licenseResourceAssembly">Assembly where the fallback license resource can be found</param>
		public static void ActivateTrial(string productName, int major, int minor, Assembly licenseResourceAssembly)
		{
			ActivateTemporaryLicense(productName, major, minor, TemporaryLicenseKind.Trial, licenseResourceAssembly);
		}

		public static void ActivateTemporaryLicense(string productName, int major, int minor)
		{
			ActivateTemporaryLicense(productName, major, minor, null);
		}

		/// <param name="licenseResourceAssembly">Assembly where the fallback license resource can be found</param>
		public static void ActivateTemporaryLicense(string productName, int major, int minor, Assembly licenseResourceAssembly)
		{
			ActivateTemporaryLicense(productName, major, minor, TemporaryLicenseKind.Temporary, licenseResourceAssembly);
		}

		/// <summary>
		/// Throws when no key matches or when no assembly holds the named resource. Returns without
		/// importing anything when no assembly is given and no WPF Application exists.
		/// </summary>
		private static void ActivateTemporaryLicense(string productName, int major, int minor, TemporaryLicenseKind temporaryLicenseKind, Assembly licenseResourceAssembly)
		{
			string licenseResource = string.Empty;

			int tmpMinor = minor;
			int tmpMajor = major;

			string resourcePrefix;
			switch (temporaryLicenseKind)
			{
				case TemporaryLicenseKind.Trial:
					resourcePrefix = "TrialLicense";
					break;
				case TemporaryLicenseKind.PersonalEdition:
					resourcePrefix = "PersonalEditionLicense";
					break;
				default:
					resourcePrefix = "TemporaryLicense";
					break;
			}

			IEnumerable<string> resources = Enumerable.Empty<string>();
			ResourceDictionary resourceDictionary;
			if (licenseResourceAssembly != null)
			{
				resourceDictionary = GetResourceDictionary(licenseResourceAssembly);
				resources = GetAllResourceKeys(resourceDictionary, key => key.StartsWith($"{resourcePrefix}_{productName}_"));
			}
			else if (Application.Current != null)
			{
				resourceDictionary = Application.Current.Resources;
				resources = GetAllResourceKeys(Application.Current.Resources, key => key.StartsWith($"{resourcePrefix}_{productName}_"));
			}
			else
			{
				return;
			}

			// Example with a request for 3.2 and only TrialLicense_P_2.5 present. No key starts
			// with TrialLicense_P_3., so the major drops to 2 and the minor restarts at 65535. The
			// minors 65535, 65534 and onward are then tried until 2.5 matches. The search gives up
			// once the major or minor falls below zero.
			while (licenseResource == string.Empty && (tmpMinor >= 0 && tmpMajor >= 0))
			{
				// This check lets a major with no keys at all be skipped after a single attempt,
				// instead of stepping through all 65536 of its minors.
				if (!resources.Any(k => k.StartsWith($"{resourcePrefix}_{productName}_{tmpMajor}.")))
				{
					tmpMajor--;
					tmpMinor = 65535;
				}
				
				string resourceName = $"{resourcePrefix}_{productName}_{tmpMajor}.{tmpMinor--}";

				if (resources.Contains(resourceName))
				{
					// The value under the matched key must be a string. Any other value leaves
					// licenseResource null, and the search still stops, so the exception below is
					// thrown without trying older versions.
					if (licenseResourceAssembly != null && resourceDictionary != null)
					{
						if (TryGetResource(resourceDictionary, resourceName, out object resourceValue))
							licenseResource = resourceValue as string;
					}
					else if (Application.Current != null)
						licenseResource = Application.Current.TryFindResource(resourceName) as string;
					
					break;
				}
				
				// Rolls over to the highest minor of the previous major once every minor of the
				// current major has been tried.
				if (tmpMinor < 0)
				{
					tmpMajor--;
					tmpMinor = 65535;
				}
			}

			if (string.IsNullOrEmpty(licenseResource))
			{
				throw new Exception("No license resource found.");
			}

			var licenseExtension = Path.GetExtension(licenseResource);

			// lowercase hack: MS BuildProcess writes resource names always lowercase
			// so we need to lowercase the file name too.
			if (licenseExtension != null)
			{
				licenseResource = Path.ChangeExtension(licenseResource, licenseExtension.ToLower());
			}

			// The given assembly is searched before this one. The first assembly that contains the
			// resource supplies the license.
			List<Assembly> assembliesToSearchLicenseResourceIn = new List<Assembly>();
			if (licenseResourceAssembly != null)
				assembliesToSearchLicenseResourceIn.Add(licenseResourceAssembly);
			assembliesToSearchLicenseResourceIn.Add(Assembly.GetExecutingAssembly());
			
			CmContainerInfo licenseInfo = null;
			foreach (Assembly licenseAssembly in assembliesToSearchLicenseResourceIn)
			{
				using (var resourceStream = licenseAssembly.GetManifestResourceStream(licenseResource))
				{
					
					if (resourceStream != null)
					{
						MemoryStream ms = new MemoryStream();
						resourceStream.CopyTo(ms);

						// The stream is buffered because the import takes a byte array.
						// licenseInfo stays null when no assembly has the resource, which leads to
						// the exception below.
						LicenseContainerService.ImportLicenseUpdateFile(ms.ToArray(), out licenseInfo);
						break;
					}
				}
			}

			if (licenseInfo == null)
			{
				throw new Exception($"License {productName} {major}.{minor} not found. (Resource: {licenseResource})");
			}
		}

		#endregion

		/// <summary>
		/// Loads a Resource dictionary from a given assembly.
		/// </summary>
		/// <param name="assembly">The assembly to load the dictionary from.</param>
		public static ResourceDictionary GetResourceDictionary(Assembly assembly)
		{
			// Referencing Application.Current runs WPF's Application type initialization, which
			// registers the pack URI scheme the component URI below needs when no Application
			// exists yet.
			if (!UriParser.IsKnownScheme("pack"))
			{
				_ = Application.Current;
			}

			var dictionary = new ResourceDictionary();
			Uri dictionaryUri = new Uri($"/{assembly.GetName()};component/Resources.xaml", UriKind.Relative);
			dictionary.Source = dictionaryUri;
			return dictionary;
		}
	}
}
