/*
 * View model for the service initializer window. Its constructor checks whether the system changed
 * since the stored settings, updates the service configuration when needed, decides whether a
 * machine rename is recommended, reads the web service URL and looks for licenses. It shows a
 * success message only when no rename is recommended, a URL is set and a license was found. The
 * command classes then write the message and status properties. Every property setter raises
 * PropertyChanged only when the value actually changes, so assigning the same value twice notifies
 * nothing.
 */
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels
{
    public class ServiceInitializerWindowModel : INotifyPropertyChanged
    {
        private bool _systemHasChanged;

        private string _errorMessage;
        private string _warningMessage;
        private string _successMessage;

        private string _machineName;

        private string _licenseActivationKey;

        private string _webServiceUrl;

        private bool _renamingMachineIsRecommended;
        private bool _licenseFound;
        private bool _webServiceUrlConfigured;

        public ServiceInitializerWindowModel()
        {
            // Besides the flag, HasSystemChanged supplies the current and the previously stored
            // settings; oldSetting may be null, which the rename check below guards against.
            SystemHasChanged = SystemInitializingService.HasSystemChanged(out var currentSetting, out var oldSetting);

            if (currentSetting.ServiceConfigUpdatesNeeded)
                InitService.UpdateServices();

            // && binds tighter than ||, so a rename is recommended when the system changed, or
            // when stored settings exist and the machine name still equals the stored one.
            if (SystemHasChanged || oldSetting != null && currentSetting.MachineName == oldSetting.MachineName)
                RenamingMachineIsRecommended = true;

            // Starts as the actual current name; the rename command later reads whatever the user
            // has edited it to.
            MachineName = Environment.MachineName;
            WebServiceUrl = currentSetting.WebServiceUrl;
            WebServiceUrlConfigured = !string.IsNullOrEmpty(WebServiceUrl);

            // LicenseFound is set only when valid licenses exist, and then is true only if at
            // least one of them has a UsagePeriod of zero; otherwise it stays false.
            if (CheckLicenseExtension.AreValidLicensesAvailable(out var licences))
                LicenseFound = licences.Any(c => c.UsagePeriod == 0);

            if (!RenamingMachineIsRecommended && WebServiceUrlConfigured && LicenseFound)
                SuccessMessage = LocalizationManager.Instance.LocalizeString("ServiceInitializer_SystemInitialized");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICollectionView AvailableCultures { get; set; }

        protected void FirePropertyChanged(string changedPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
        }
        /// <summary>
        /// Builds the window title from the entry assembly name, a version and a trailing space.
        /// When the registry Server key exists, the version is the file's product major and minor;
        /// otherwise it is the assembly version. E.g. with the key present, product version 3.2 and
        /// assembly name Foo, the result is "Foo 3.2 ".
        /// </summary>
        public string ApplicationName
        {
            get
            {
                var assemblyname = GetApplicationVersionInfo(out var productName, out var keyBuildVersion, out var companyShortName, out var major, out var minor);

                string versionNumber;
                if (keyBuildVersion != null)
                {
                    versionNumber = $"{major}.{minor}";
                }
                else
                {
                    // so far no way found to get the build number of the fremework - so we use the major and minor version number
                    versionNumber = $"{assemblyname.Version.Major}.{assemblyname.Version.Minor}";
                }

                return $"{assemblyname.Name} {versionNumber} ";
            }
        }

        /// <summary>
        /// Reads the entry assembly's file version info, takes the product name (or the file
        /// description when it is empty), then opens the HKLM Server key for that company, product
        /// and version. It tries the plain path first and the Wow6432Node path second;
        /// keyBuildVersion is null when neither key exists.
        /// </summary>
        private static AssemblyName GetApplicationVersionInfo(out string productName, out Microsoft.Win32.RegistryKey keyBuildVersion,
                                                              out string companyShortName, out int major, out int minor)
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            major = fileVersion.ProductMajorPart;
            minor = fileVersion.ProductMinorPart;
            var companyName = fileVersion.CompanyName;
            // Takes the text before the first space; a company name without a space is taken
            // whole.
            var spaceIndex = fileVersion.CompanyName.IndexOf(" ");
            companyShortName = spaceIndex >= 0 ? fileVersion.CompanyName.Substring(0, spaceIndex) : fileVersion.CompanyName;
            productName = !string.IsNullOrEmpty(fileVersion.ProductName) ? fileVersion.ProductName : fileVersion.FileDescription;
            // The key path uses the full company name, not companyShortName; e.g. company X,
            // product Y and version 3.2 give Software\X\Y\3.2\Server.
            var regKeystring = $@"Software\{companyName}\{productName}\{major}.{minor}\Server";
            var regKeystring64Bit = $@"Software\Wow6432Node\{companyName}\{productName}\{major}.{minor}\Server";
            keyBuildVersion = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regKeystring) ?? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regKeystring64Bit);
            return assemblyName;
        }

        #region Properties

        public bool SystemHasChanged
        {
            get => _systemHasChanged;

            set
            {
                if (_systemHasChanged != value)
                {
                    _systemHasChanged = value;
                    FirePropertyChanged("SystemHasChanged");
                }
            }
        }

        /// <summary>
        /// The activation command clears this to empty before each attempt, and the command classes
        /// fill it on failure.
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;

            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    FirePropertyChanged("ErrorMessage");
                }
            }
        }

        public string WarningMessage
        {
            get => _warningMessage;

            set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    FirePropertyChanged("WarningMessage");
                }
            }
        }

        public string SuccessMessage
        {
            get => _successMessage;

            set
            {
                if (_successMessage != value)
                {
                    _successMessage = value;
                    FirePropertyChanged("SuccessMessage");
                }
            }
        }

        public string MachineName
        {
            get => _machineName;

            set
            {
                if (_machineName != value)
                {
                    _machineName = value;
                    FirePropertyChanged("MachineName");
                }
            }
        }

        public string LicenseActivationKey
        {
            get => _licenseActivationKey;

            set
            {
                if (_licenseActivationKey != value)
                {
                    _licenseActivationKey = value;
                    FirePropertyChanged("LicenseActivationKey");
                }
            }
        }

        public string WebServiceUrl
        {
            get => _webServiceUrl;

            set
            {
                if (_webServiceUrl != value)
                {
                    _webServiceUrl = value;
                    FirePropertyChanged("WebServiceUrl");
                }
            }
        }

        public bool RenamingMachineIsRecommended
        {
            get => _renamingMachineIsRecommended;

            set
            {
                if (_renamingMachineIsRecommended != value)
                {
                    _renamingMachineIsRecommended = value;
                    FirePropertyChanged("RenamingMachineIsRecommended");
                }
            }
        }

        public bool LicenseFound
        {
            get => _licenseFound;

            set
            {
                if (_licenseFound != value)
                {
                    _licenseFound = value;
                    FirePropertyChanged("LicenseFound");
                }
            }
        }

        /// <summary>
        /// Set in the constructor, and updated by the update services command after a successful
        /// update.
        /// </summary>
        public bool WebServiceUrlConfigured
        {
            get => _webServiceUrlConfigured;

            set
            {
                if (_webServiceUrlConfigured != value)
                {
                    _webServiceUrlConfigured = value;
                    FirePropertyChanged("WebServiceUrlConfigured");
                }
            }
        }

        #endregion Properties
    }
}
