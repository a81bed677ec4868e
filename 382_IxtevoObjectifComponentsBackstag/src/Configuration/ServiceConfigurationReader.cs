/*
 * Reads the service endpoints a client can connect to and picks the one marked for use on startup.
 * The endpoints come from an XML Client.config kept in a per-user, per-product-version folder
 * under the roaming profile. GetEndpointEntries tries the current version's file first. It then
 * tries the newest earlier version's Client.config, and last the user.config of the .NET
 * configuration system from the newest earlier version folder. Each route turns Endpoint elements
 * into pinned EndpointEntryViewModels. TryGetPreselectedServiceConfiguration reads these entries
 * and, when the current version has no Client.config yet, saves them there through the
 * configuration writer. Exceptions are mostly caught and turned into an empty list, false or null.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Configuration
{
	public class ServiceConfigurationReader : IServiceConfigurationReader
	{
		public IEnumerable<EndpointEntryViewModel> GetEndpointEntries()
		{
			try
			{
				var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				var productName = fileVersion.ProductName;
				var productVersion = new Version(fileVersion.ProductMajorPart, fileVersion.ProductMinorPart);

				// This call also creates the current version's folder if it is missing, even when
				// the later fallbacks end up supplying the data.
				if (TryGetConfigFileInfo(productName, productVersion, out var configFileInfo))
				{
					return GetEndpointsFromConfig(configFileInfo);
				}
				
				// A current-version file wins even when older versions exist, so the order of
				// these checks matters.
				if (TryGetConfigFileInfoForPreviousVersion(productName, productVersion, out configFileInfo))
				{
					return GetEndpointsFromConfig(configFileInfo);
				}

				return GetEndpointsFromConfigurationManager();
			}
			catch (Exception)
			{ }

			// Any exception gives the same result as finding no endpoints.
			return Enumerable.Empty<EndpointEntryViewModel>();
		}

		private IEnumerable<EndpointEntryViewModel> GetEndpointsFromConfig(FileInfo configFileInfo)
		{
			// FileInfo caches Exists and Length after first use, so Refresh makes the existence
			// check below see the file as it is now.
			configFileInfo.Refresh();
			var result = new List<EndpointEntryViewModel>();
			
			foreach (var serviceConfig in GetServiceConfigurationSections(configFileInfo))
			{
				var endpointEntry = new EndpointEntryViewModel();
				endpointEntry.InitNew();
				endpointEntry.Address = serviceConfig.EndpointBaseAddress;
				endpointEntry.UserName = serviceConfig.UserName;
				// Only a user name is read from the file, and its presence alone switches custom
				// credentials on.
				endpointEntry.UseCustomCredentials = !string.IsNullOrEmpty(serviceConfig.UserName);
				endpointEntry.UseOnStartUp = serviceConfig.UseOnStartup;
				// Entries read from the file are pinned, so the writer keeps them when it saves
				// the list again.
				endpointEntry.IsPinned = true;

				result.Add(endpointEntry);
			}

			return result;
		}
		
		private IEnumerable<ServiceConfigurationSection> GetServiceConfigurationSections(FileInfo configFileInfo)
		{
			// With a null XmlResolver, external DTDs and entities are not fetched while loading.
			var configXml = new XmlDocument { XmlResolver = null };
			if (!configFileInfo.Exists)
				return Enumerable.Empty<ServiceConfigurationSection>();

			try
			{
				// A malformed file lands in the catch and yields an empty list.
				configXml.Load(configFileInfo.FullName);
				return GetServiceConfigurationSections(configXml);
			}
			catch (Exception)
			{ }

			return Enumerable.Empty<ServiceConfigurationSection>();
		}
		
		private IEnumerable<ServiceConfigurationSection> GetServiceConfigurationSections(XmlDocument configXmlDoc)
		{
			var configList = new List<ServiceConfigurationSection>();

			// Expects the /configuration/Endpoints layout that the writer produces.
			var endpointsGroupNode = configXmlDoc.SelectSingleNode("/configuration/Endpoints");

			foreach (XmlNode childNode in endpointsGroupNode.ChildNodes)
			{
				var serviceConfig = new ServiceConfigurationSection();

				// Any child whose name starts with "Endpoint" is read; comment and text nodes have
				// names like "#comment" and are skipped.
				if (childNode.Name.StartsWith("Endpoint"))
				{
					var nameAttr = childNode.Attributes["Name"];
					var endpointBaseAddress = childNode.Attributes["EndpointBaseAddress"];
					var pos = childNode.Attributes["Position"];
					var useOnstartup = childNode.Attributes["UseOnStartUp"];
					var userName = childNode.Attributes["UserName"];
					
					// Elements without an EndpointBaseAddress attribute are dropped.
					if (endpointBaseAddress != null)
					{
						var position = 0;
						// TryParse writes 0 on failure, so a missing or unparsable Position
						// becomes 0.
						if (pos != null)
							int.TryParse(pos.Value, out position);

						var useOnStart = false;
						// bool.TryParse accepts "True" or "true"; any other value, or no
						// attribute, leaves false.
						if (useOnstartup != null)
							bool.TryParse(useOnstartup.Value, out useOnStart);

						serviceConfig.Name = nameAttr.Value;
						serviceConfig.EndpointBaseAddress = endpointBaseAddress.Value;
						serviceConfig.Position = position;
						serviceConfig.UseOnStartup = useOnStart;
						serviceConfig.UserName = userName?.Value;

						configList.Add(serviceConfig);
					}
				}
			}

			return configList;
		}

		/// <summary>
		/// Builds
		/// &lt;UserProfile&gt;\AppData\Roaming\ixteVo_GmbH\&lt;product&gt;\&lt;major.minor&gt; and
		/// creates the folder if needed. Callers dereference the result inside their own try
		/// blocks, so a null here ends as false in TryGetConfigFileInfo and as true in
		/// NewestConfigFileVersionExists.
		/// </summary>
		private DirectoryInfo EnsureConfigDirectoryExists(string productName, Version productVersion)
		{
			try
			{
				var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

				var absPath = Path.Combine(
					new[] { userProfile, @"AppData\Roaming", "ixteVo_GmbH", productName, productVersion.ToString() });

				var directoryInfo = new DirectoryInfo(absPath);

				if (!directoryInfo.Exists)
				{
					Directory.CreateDirectory(absPath);
					directoryInfo.Refresh();
				}

				return directoryInfo;
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		private bool TryGetConfigFileInfo(string productName, Version productVersion, out FileInfo configFileInfo)
		{
			configFileInfo = null;
			try
			{
				var fileInfo = new FileInfo(Path.Combine(EnsureConfigDirectoryExists(productName, productVersion).FullName, "Client.config"));
				// The out value is set even when the file is missing; only the return value says
				// whether it exists.
				configFileInfo = fileInfo;
				return fileInfo.Exists;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Searches the sibling version folders for the newest version below the current one that
		/// holds a non-empty Client.config.
		/// </summary>
		private bool TryGetConfigFileInfoForPreviousVersion(string productName, Version productVersion, out FileInfo configFileInfo)
		{
			configFileInfo = null;
			var productDirInfo = new DirectoryInfo(
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "AppData\\Roaming", "ixteVo_GmbH", productName));

			if (!productDirInfo.Exists)
				return false;
			
			var versions = new List<Version>();
			
			foreach (var dirInfo in productDirInfo.GetDirectories())
			{
				// Example: with current version 4.2 and folders 4.0, 4.1, 4.3 and "backup",
				// "backup" fails to parse and 4.3 is not older, so 4.0 and 4.1 remain if their
				// files are non-empty, and Max picks 4.1.
				if (!Version.TryParse(dirInfo.Name, out var versionFromDirName) || versionFromDirName >= productVersion)
					continue;

				var fileInfo = dirInfo.GetFiles("Client.config").FirstOrDefault();
				if (fileInfo != null && fileInfo.Exists && fileInfo.Length > 0L)
				{
					versions.Add(versionFromDirName);
				}
			}
			
			if (!versions.Any())
				return false;

			var maxVersion = versions.Max();

			var configDir = new DirectoryInfo(Path.Combine(productDirInfo.FullName, $"{maxVersion}"));

			configFileInfo = configDir.GetFiles("Client.config").FirstOrDefault();

			return configFileInfo != null;
		}
		
		/// <summary>
		/// Legacy fallback: the folder of the per-user roaming config file is read as the current
		/// version, and user.config is read from the newest older sibling folder.
		/// </summary>
		private IEnumerable<EndpointEntryViewModel> GetEndpointsFromConfigurationManager()
		{
			try
			{
				var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming);
				var fileInfo = new FileInfo(config.FilePath);
				var dirInfo = fileInfo.Directory;
				if (dirInfo == null || !Version.TryParse(dirInfo.Name, out var productVersion))
					return Enumerable.Empty<EndpointEntryViewModel>();

				var parentDir = dirInfo.Parent;

				if (parentDir == null || !parentDir.Exists)
					return Enumerable.Empty<EndpointEntryViewModel>();

				var versions = new List<Version>();

				foreach (var dir in parentDir.GetDirectories())
				{
					// No file check is made here, so if the newest older folder has no
					// user.config, the result is empty and earlier versions are not tried.
					if (!Version.TryParse(dir.Name, out var version) || version >= productVersion)
					{
						continue;
					}

					versions.Add(version);
				}

				if (!versions.Any())
					return Enumerable.Empty<EndpointEntryViewModel>();

				var maxVersion = versions.Max();

				var oldConfigFilePath = Path.Combine(parentDir.FullName, $"{maxVersion}", "user.config");
				var oldConfigFileInfo = new FileInfo(oldConfigFilePath);

				if (!oldConfigFileInfo.Exists)
				{
					return Enumerable.Empty<EndpointEntryViewModel>();
				}

				var oldConfig = new XmlDocument { XmlResolver = null };
				oldConfig.Load(oldConfigFilePath);

				// The legacy layout keeps its entries under ServicesGroup rather than Endpoints.
				var endpointsGroupNode = oldConfig.SelectSingleNode("/configuration/ServicesGroup");
				if (endpointsGroupNode == null)
					return Enumerable.Empty<EndpointEntryViewModel>();

				var result = new List<EndpointEntryViewModel>();

				foreach (XmlNode childNode in endpointsGroupNode.ChildNodes)
				{
					if (!childNode.Name.StartsWith("Endpoint"))
						continue;

					var endpointBaseAddress = childNode.Attributes["EndpointBaseAddress"];
					var pos = childNode.Attributes["Position"];
					// This attribute is spelled "UseOnStartup", unlike "UseOnStartUp" in
					// Client.config.
					var useOnstartup = childNode.Attributes["UseOnStartup"];
					var userName = childNode.Attributes["UserName"];
					
					if (endpointBaseAddress == null)
						continue;

					var position = 0;
					if (pos != null)
						int.TryParse(pos.Value, out position);

					var useOnStart = false;
					if (useOnstartup != null)
						bool.TryParse(useOnstartup.Value, out useOnStart);

					var endpointEntry = new EndpointEntryViewModel();
					endpointEntry.InitNew();
					endpointEntry.Address = endpointBaseAddress.Value;
					endpointEntry.IsPinned = true;
					endpointEntry.UseOnStartUp = useOnStart;
					endpointEntry.UserName = userName != null ? userName.Value : null;
					result.Add(endpointEntry);
				}

				return result;
			}
			catch (Exception)
			{ }

			return Enumerable.Empty<EndpointEntryViewModel>();
		}

		public bool TryGetPreselectedServiceConfiguration(out ServiceConfigurationSection section)
		{
			try
			{
				// The entries are read before the existence check, so the write below saves
				// whatever the fallbacks found into the current version's Client.config.
				var serviceEndpoints = GetEndpointEntries();
				if (!NewestConfigFileVersionExists())
				{
					// The writer returns without writing when the list is empty or no entry has
					// UseOnStartUp. Otherwise it sets UseOnStartUp on the chosen entry and clears
					// it on entries with other addresses, and these are the same objects the loop
					// below reads.
					ServiceConfigurationManager.ServiceConfigurationWriter.WriteConfigOutOfEndpointEntryViewModels(serviceEndpoints,
						serviceEndpoints.FirstOrDefault(ep => ep.UseOnStartUp));
				}

				if (serviceEndpoints != null)
				{
					foreach (var serviceEndpoint in serviceEndpoints)
					{
						var serviceConfig = new ServiceConfigurationSection {
							EndpointBaseAddress = serviceEndpoint.Address,
							UserName = serviceEndpoint.UserName,
							Name = serviceEndpoint.Name,
							UseOnStartup = serviceEndpoint.UseOnStartUp
						};
						
						// The first flagged entry in file order wins; Position is not considered.
						if (serviceConfig.UseOnStartup)
						{
							section = serviceConfig;
							return true;
						}
					}
				}

				section = null;
				return false;
			}
			catch (Exception)
			{
				section = null;
				return false;
			}
		}
		
		/// <summary>
		/// Tells whether the current version already has a Client.config, which decides whether the
		/// migration write runs.
		/// </summary>
		private bool NewestConfigFileVersionExists()
		{
			try
			{
				var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				var productName = fileVersion.ProductName;
				var productVersion = new Version(fileVersion.ProductMajorPart, fileVersion.ProductMinorPart);
				return new FileInfo(Path.Combine(EnsureConfigDirectoryExists(productName, productVersion).FullName, "Client.config")).Exists;
			}
			catch (Exception)
			{ }

			// On any failure it reports that the file exists, so the migration write is skipped.
			return true;
		}
	}
}
