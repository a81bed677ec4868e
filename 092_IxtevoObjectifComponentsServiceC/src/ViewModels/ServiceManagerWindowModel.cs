/*
 * Holds the service manager's list of configured web services and their running state. On
 * construction it loads endpoint configurations, copying them from a previous version's folder
 * when none exist. It also reads the Windows service account through WMI and wraps each
 * configuration in a ServiceConfigurationViewModel. The list is a static collection shared by
 * every window model instance, by the static SetStatus, and by the commands that call Refresh,
 * AddConfiguration or RemoveConfiguration. Running states come from the service starter client and
 * are re-read at the end of the constructor and of each Refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Principal;

using log4net;

using Microsoft.Win32;

using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Linq;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels
{
	/// <summary>
	/// Wraps one endpoint configuration for display. Its identifier, address and connection
	/// properties read the current EndpointInformation and change only when that object is
	/// replaced.
	/// </summary>
	public class ServiceConfigurationViewModel : INotifyPropertyChanged
	{
		EndpointInformation _endpointInformation;

		internal ServiceManagerWindowModel Parent { get; private set; }

		internal EndpointInformation EndpointInformation
		{
			get { return _endpointInformation; }
			private set
			{
				// The previous value is kept so notifications fire only for derived properties
				// that actually differ. On the first assignment the previous value is null, so all
				// of them fire.
				var endpointInformation = _endpointInformation;
				_endpointInformation = value;
				FirePropertyChanged("EndpointInformation");
				if (endpointInformation == null || (endpointInformation.ServiceIdentifier != value.ServiceIdentifier))
					FirePropertyChanged("ServiceIdentifier");
				if (endpointInformation == null || (endpointInformation.BaseAddress != value.BaseAddress))
					FirePropertyChanged("BaseAddress");
				if (endpointInformation == null || endpointInformation.ConnectionString != value.ConnectionString)
				{
					FirePropertyChanged("ConnectionString");
					FirePropertyChanged("DatabaseName");
				}
			}
		}

		internal ServiceConfigurationViewModel(ServiceManagerWindowModel parent, EndpointInformation endpointInformation)
		{
			// Both are required: commands use Parent to refresh the list, and every getter reads
			// the endpoint information.
			if (parent == null) throw new ArgumentNullException("parent");
			if (endpointInformation == null) throw new ArgumentNullException("endpointInformation");

			Parent = parent;
			EndpointInformation = endpointInformation;
		}

		internal void Refresh(EndpointInformation endpointInformation)
		{
			if (endpointInformation == null) throw new ArgumentNullException("endpointInformation");

			// Only the same service may be refreshed; a different identifier is rejected, so one
			// view model never switches to another service.
			if (_endpointInformation.ServiceIdentifier != endpointInformation.ServiceIdentifier)
				throw new ArgumentException("wrong endpointInformation");
			EndpointInformation = endpointInformation;
		}

		public string ServiceIdentifier
		{
			get { return _endpointInformation.ServiceIdentifier; }
		}

		public string BaseAddress
		{
			get { return _endpointInformation.BaseAddress; }
		}

		public string ConnectionString
		{
			get { return _endpointInformation.ConnectionString; }
		}

		public string DatabaseName
		{
			get
			{
				// For "Data Source=srv\inst;Initial Catalog=db" this returns "srv\inst\db"; a
				// malformed connection string makes the builder throw.
				var connectionInfo = new SqlConnectionStringBuilder(ConnectionString);
				return string.Format("{0}\\{1}", connectionInfo.DataSource, connectionInfo.InitialCatalog);
			}
		}

		/// <summary>
		/// Null means the running state could not be determined.
		/// </summary>
		bool? _isRunning;
		public bool? IsRunning
		{
			get { return _isRunning; }
			set
			{
				if (_isRunning != value)
				{
					_isRunning = value;
					FirePropertyChanged("IsRunning");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void FirePropertyChanged(string changedPropertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
		}
	}

	public class ServiceManagerWindowModel : INotifyPropertyChanged
	{
		#region Constructor

		internal ServiceManagerWindowModel()
		{
			var serviceConfigurationsPath = EndpointInformationService.GetServiceConfigurationsPath();
			try
			{
				// A failure to create the folder is only logged; loading the configurations still
				// proceeds.
				if (!Directory.Exists(serviceConfigurationsPath))
					Directory.CreateDirectory(serviceConfigurationsPath);
			}
			catch (Exception exception)
			{
				_logger.Error(exception.Message, exception);
			}

			IList<EndpointInformation> endpointInformations = EndpointInformationService.GetWebServiceConfigurations().ToList();

			try
			{
				string previousVersionServiceConfigurationsPath;
				// Copying runs only when the current folder has no configurations and the previous
				// version's folder exists.
				if (endpointInformations.Count == 0 && ProductlineService.TryGetPreviousVersionServiceConfigurationsPath(out previousVersionServiceConfigurationsPath)
					&& Directory.Exists(previousVersionServiceConfigurationsPath))
				{
					// Only top-level *.config files are copied. File.Copy does not overwrite, so a
					// file already present is logged and skipped while the rest continue.
					var configFiles = Directory.GetFiles(previousVersionServiceConfigurationsPath, string.Format("*.{0}", "config"), SearchOption.TopDirectoryOnly);
					foreach (var cf in configFiles)
					{
						try
						{
							var fi = new FileInfo(cf);
							File.Copy(cf, Path.Combine(serviceConfigurationsPath, fi.Name));
						}
						catch (Exception exc)
						{
							_logger.Error(exc.Message, exc);
						}
					}
					endpointInformations = EndpointInformationService.GetWebServiceConfigurations().ToList();
				}
			}
			catch (Exception exception)
			{
				_logger.Error(exception.Message, exception);
			}

			ServicePassword = new SecureString();
			try
			{
				string serviceAccount;
				// The Windows service name is "<ProductName> Server <major>.<minor>"; for example,
				// version 3.2 gives "<ProductName> Server 3.2".
				if (TryGetServiceCredentials(string.Format("{0} Server {1}.{2}", ProductInfo.ProductName, ProductInfo.ProductVersion.Major, ProductInfo.ProductVersion.Minor), out serviceAccount))
				{
					// The LocalSystem account is matched without regard to case and recorded as a
					// flag, not as an account name.
					if (serviceAccount.Equals("LocalSystem", StringComparison.InvariantCultureIgnoreCase))
						ServiceRunsAsLocalSystem = true;
					else
						ServiceAccount = serviceAccount;
				}
				else
				{
					// If no account was found, LocalSystem is assumed and the current Windows user
					// is proposed as the account.
					ServiceRunsAsLocalSystem = true;
					var serviceAccountCandidate = WindowsIdentity.GetCurrent();
					if (serviceAccountCandidate != null) ServiceAccount = serviceAccountCandidate.Name;
				}
			}
			catch (Exception)
			{

			}

			foreach (var serviceEndpointInformation in endpointInformations)
				_serviceConfigurations.Add(new ServiceConfigurationViewModel(this, serviceEndpointInformation));
			SetRunningStatusInConfigViewModels();

		}

		/// <summary>
		/// Marks each configuration running if its identifier is in the starter client's list of
		/// running services, otherwise not running. If the query or the loop throws, every entry
		/// becomes null (unknown).
		/// </summary>
		static void SetRunningStatusInConfigViewModels()
		{
			try
			{
				var runningServiceIdentifiers = ServiceStarterDuplexServiceClient.GetRunningWebServices();
				foreach (var config in _serviceConfigurations)
				{
					config.IsRunning = runningServiceIdentifiers.Contains(config.ServiceIdentifier);
				}
			}
			catch (Exception)
			{
				foreach (var config in _serviceConfigurations)
				{
					config.IsRunning = null;
				}
			}
		}

		#endregion

		#region H: Data

		public ReadOnlyObservableCollection<ServiceConfigurationViewModel> ServiceConfigurations
		{
			// Returns a new read-only wrapper on each call; every wrapper still reflects later
			// changes to the shared collection.
			get { return new ReadOnlyObservableCollection<ServiceConfigurationViewModel>(_serviceConfigurations); }
		}

		public ICollectionView AvailableCultures { get; set; }

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;
		protected void FirePropertyChanged(string changedPropertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
		}

		#region H: Properties

		public string ApplicationName
		{
			get
			{
				string productName;
				RegistryKey keyBuildVersion;
				string companyShortName;
				int major, minor;
				// Uses the file's product version when the product's Server registry key exists,
				// else the entry assembly version. For example, product version 3.2 with the key
				// present gives "<assembly name> 3.2 ", including the trailing space.
				var applicationName = GetApplicationVersionInfo(out productName, out keyBuildVersion, out companyShortName, out major, out minor);

				string serverVersionString;
				if (keyBuildVersion != null)
				{
					serverVersionString = string.Format("{0}.{1}", major, minor);
				}
				else
				{
					serverVersionString = string.Format("{0}.{1}", applicationName.Version.Major, applicationName.Version.Minor);
				}

				return string.Format("{0} {1} ", applicationName.Name, serverVersionString);
			}
		}

		/// <summary>
		/// Reads version, company and product from the entry executable's file version info. It
		/// then opens the HKLM key
		/// Software\&lt;company&gt;\&lt;product&gt;\&lt;major&gt;.&lt;minor&gt;\Server, falling
		/// back to the Wow6432Node path; keyBuildVersion is null when neither exists.
		/// </summary>
		private static AssemblyName GetApplicationVersionInfo(out string productName, out RegistryKey keyBuildVersion, out string companyShortName, out int major, out int minor)
		{
			var applicationName = Assembly.GetEntryAssembly().GetName();
			var assemblyFileInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			major = assemblyFileInfo.ProductMajorPart;
			minor = assemblyFileInfo.ProductMinorPart;
			var companyName = assemblyFileInfo.CompanyName;
			// Takes the text before the first space, for example "Acme Software GmbH" gives
			// "Acme". A company name with no space is taken whole.
			var spaceIndex = assemblyFileInfo.CompanyName.IndexOf(" ");
			companyShortName = spaceIndex >= 0 ? assemblyFileInfo.CompanyName.Substring(0, spaceIndex) : assemblyFileInfo.CompanyName;
			productName = !String.IsNullOrEmpty(assemblyFileInfo.ProductName) ? assemblyFileInfo.ProductName : assemblyFileInfo.FileDescription;
			string registryPath = string.Format("Software\\{0}\\{1}\\{2}.{3}\\Server", companyName, productName, major, minor);
			var registryPathWow6432Node = string.Format("Software\\Wow6432Node\\{0}\\{1}\\{2}.{3}\\Server", companyName, productName, major, minor);
			keyBuildVersion = Registry.LocalMachine.OpenSubKey(registryPath) ??
							  Registry.LocalMachine.OpenSubKey(registryPathWow6432Node);
			return applicationName;
		}

		/// <summary>
		/// Synchronizes the shared list with the configurations on disk. It drops entries whose
		/// identifier is gone, updates entries that remain, and adds new ones, then re-reads the
		/// running states.
		/// </summary>
		public void Refresh()
		{
			var endpointInformations = EndpointInformationService.GetWebServiceConfigurations();
			// ToList collects the entries to delete first, since removing from the collection
			// while enumerating it would throw.
			foreach (var deletedConfig in _serviceConfigurations.Where(c => !endpointInformations.Any(e => e.ServiceIdentifier == c.ServiceIdentifier)).ToList())
			{
				_serviceConfigurations.Remove(deletedConfig);
			}
			foreach (var endpointInformation in endpointInformations)
			{
				var config = _serviceConfigurations.FirstOrDefault(c => c.ServiceIdentifier == endpointInformation.ServiceIdentifier);
				if (config != null)
					config.Refresh(endpointInformation);
				else
					_serviceConfigurations.Add(new ServiceConfigurationViewModel(this, endpointInformation));
			}

			SetRunningStatusInConfigViewModels();
		}

		public void RemoveConfiguration(ServiceConfigurationViewModel serviceConfigurationViewModel)
		{
			_serviceConfigurations.Remove(serviceConfigurationViewModel);
			// Also raises a change for ServiceConfigurations, whose getter returns a new wrapper
			// over the same collection.
			FirePropertyChanged("ServiceConfigurations");
		}

		public void AddConfiguration(ServiceConfigurationViewModel serviceConfigurationViewModel)
		{
			_serviceConfigurations.Add(serviceConfigurationViewModel);
			FirePropertyChanged("ServiceConfigurations");
		}

		static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceManagerWindowModel));
		/// <summary>
		/// Static, so it is reachable from SetStatus without an instance.
		/// </summary>
		static readonly ObservableCollection<ServiceConfigurationViewModel> _serviceConfigurations = new ObservableCollection<ServiceConfigurationViewModel>();
		/// <summary>
		/// Sets the running state of the configuration with this identifier; an unknown identifier
		/// is ignored and failures are only logged as warnings.
		/// </summary>
		internal static void SetStatus(string serviceIdentifier, bool isRunning)
		{
			try
			{
				var config = _serviceConfigurations.FirstOrDefault(c => c.ServiceIdentifier == serviceIdentifier);
				if (config != null)
					config.IsRunning = isRunning;
			}
			catch (Exception exception)
			{
				_logger.Warn(exception.Message, exception);
			}
		}

		public string ServiceAccount
		{
			get { return _serviceAccount; }
			set
			{
				if (_serviceAccount != value)
				{
					_serviceAccount = value;
					FirePropertyChanged("ServiceAccount");
				}
			}
		}
		string _serviceAccount;

		public SecureString ServicePassword
		{
			get { return _servicePassword; }
			set
			{
				if (_servicePassword != value)
				{
					_servicePassword = value;
					FirePropertyChanged("ServicePassword");
				}
			}
		}
		SecureString _servicePassword;

		public bool ServiceRunsAsLocalSystem
		{
			get { return _serviceRunsAsLocalSystem; }
			set
			{
				if (_serviceRunsAsLocalSystem != value)
				{
					_serviceRunsAsLocalSystem = value;
					FirePropertyChanged("ServiceRunsAsLocalSystem");
				}
			}
		}
		bool _serviceRunsAsLocalSystem;

		/// <summary>
		/// Builds the same service name as the constructor, from the product name and its
		/// major.minor version.
		/// </summary>
		internal static bool TryGetServiceCredentials(out string serviceAccount)
		{
			return TryGetServiceCredentials(string.Format("{0} Server {1}.{2}", ProductInfo.ProductName, ProductInfo.ProductVersion.Major, ProductInfo.ProductVersion.Minor), out serviceAccount);
		}

		/// <summary>
		/// Looks up the Windows service's start account via WMI. It returns true only when a
		/// non-empty account name was found; lookup errors are logged and give false with an empty
		/// account.
		/// </summary>
		internal static bool TryGetServiceCredentials(string serviceName, out string serviceAccount)
		{
			serviceAccount = string.Empty;
			try
			{
				// Escapes backslashes and single quotes for the WQL string literal; for example,
				// a'b becomes a\'b. A null name searches for the empty name.
				var escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
				using (var wmiService = new System.Management.ManagementObjectSearcher(string.Format("select name, startname from Win32_Service where name = '{0}'", escapedServiceName)))
				{
					var serviceInfo = wmiService.Get().OfType<System.Management.ManagementObject>().FirstOrDefault();
					if (serviceInfo != null)
						serviceAccount = serviceInfo["startname"].ToString();
				}
			}
			catch (Exception exception)
			{
				_logger.Warn(exception.Message, exception);
			}
			return !string.IsNullOrEmpty(serviceAccount);
		}

		#endregion
	}
}
