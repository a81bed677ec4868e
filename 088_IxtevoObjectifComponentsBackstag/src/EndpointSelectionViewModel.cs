/*
 * Builds the list of service endpoints a user can choose from. Entries come first from the service
 * configuration reader, then from *.config files found under ProgramData, with addresses compared
 * case-insensitively so each address appears once. When any entry is in demo service mode and an
 * instance-metadata probe succeeds, publishing to the web service is switched off for every entry.
 * If the list is still empty, a blank entry is added and selected. Setting SelectedEndpoint marks
 * exactly that entry active, and entries plus an optional password-reset child view model travel
 * to and from the view data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using static Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration.ServiceConfigurationManager;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof (EndpointSelectionViewData))]
    public class EndpointSelectionViewModel : ValidatingViewModel
    {
        /// <summary>
        /// SelectSingleNode takes only the first matching baseAddresses element, under the host of
        /// the service whose name attribute equals the quoted value.
        /// </summary>
        private const string BASE_ADDRESSES_XPATH_EXPRESSION = @"/configuration/system.serviceModel/services/service[@name='Ixtevo.RiaFramework.RiaWebService.RiaWebService']/host/baseAddresses";
        private const string APP_SETTINGS_ELEMENT_EXPRESSION = "/configuration/appSettings";
        private readonly ViewModelCollection<EndpointEntryViewModel> _endpointEntries = new ViewModelCollection<EndpointEntryViewModel>();

        /// <summary>
        /// Static and shared by all instances. It stays null until a probe succeeds and is only
        /// ever set to true, so a failed probe is retried by the next instance.
        /// </summary>
        private static bool? _machineIsAwsEc2Instance;
        public EndpointSelectionViewModel()
        {
            // Must be assigned first, because the SelectedEndpoint setter iterates EndpointEntries
            // during the two build steps that follow.
            EndpointEntries = new ReadOnlyObservableCollection<EndpointEntryViewModel>(_endpointEntries);

            BuildEntriesFromConfiguration();

            // Runs after the configuration entries so that files whose address already exists
            // merge their flags into those entries instead of duplicating them.
            AddLocalEndpoints();

            if(EndpointEntries.Any(ee => ee.IsDemoServiceMode))
            {
                if(_machineIsAwsEc2Instance == null)
                {
                    try
                    {
                        // Only reaching the end of the download matters; the response text is not
                        // used. Any exception is swallowed and leaves the flag null.
                        var result = new WebClient().DownloadString("http://instance-data/latest/meta-data/instance-id");
                        _machineIsAwsEc2Instance = true;
                    }
                    catch {  }
                }

                if(_machineIsAwsEc2Instance ?? false)
                {
                    foreach(var endpoint in _endpointEntries)
                    {
                        endpoint.PublishToWebService = false;
                    }
                }
            }

            // Ensures the user always has at least one entry; the blank entry goes to the front
            // and becomes the selection.
            if(_endpointEntries.Count == 0)
            {
                CreateEndpointEntry();
            }
        }

        /// <summary>
        /// Scans
        /// ProgramData\ixteVo\&lt;product&gt;\&lt;major&gt;.&lt;minor&gt;\ServiceConfigurations
        /// for *.config files; any failure silently ends the scan, keeping the entries added so
        /// far.
        /// </summary>
        private void AddLocalEndpoints()
        {
            try
            {
                var program_data = Environment.GetEnvironmentVariable("ProgramData");
                if(!String.IsNullOrEmpty(program_data))
                {
                    // The entry assembly can be null, for example when hosted by unmanaged code,
                    // so the executing assembly is used instead.
                    var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                    if(assembly == null)
                    {
                        return;
                    }

                    var versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                    var productName = !String.IsNullOrEmpty(versionInfo.ProductName) ? versionInfo.ProductName : versionInfo.FileDescription;
                    if(productName == "ProductlineClient")
                    {
                        productName = "Productline";
                    }

                    var major = versionInfo.ProductMajorPart;
                    var minor = versionInfo.ProductMinorPart;

                    // For example, product Productline with product version 5.2 scans
                    // <ProgramData>\ixteVo\Productline\5.2\ServiceConfigurations.
                    var dir_info = new DirectoryInfo(Path.Combine(program_data, "ixteVo", productName, String.Format("{0}.{1}", major, minor), "ServiceConfigurations"));
                    if(dir_info.Exists)
                    {
                        foreach (var file_info in dir_info.GetFiles("*.config"))
                        {
                            var doc = new XmlDocument();
                            // A file that fails to load throws, and the outer catch then ends the
                            // whole scan.
                            doc.Load(file_info.FullName);

                            var elementNode = (XmlElement) doc.SelectSingleNode(BASE_ADDRESSES_XPATH_EXPRESSION);
                            if(elementNode != null)
                            {
                                var nodes = elementNode.GetElementsByTagName("add").OfType<XmlNode>();
                                // Uses the first add element carrying a baseAddress attribute;
                                // later ones in the same file are ignored.
                                var addNode = nodes.FirstOrDefault(IsAddBaseAddressNode);
                                if(addNode != null && addNode.Attributes != null)
                                {
                                    var baseAddressAttribute = addNode.Attributes.GetNamedItem("baseAddress");

                                    var existingEntry = _endpointEntries.FirstOrDefault(entry => entry.Address.Equals(baseAddressAttribute.Value, StringComparison.InvariantCultureIgnoreCase));

                                    bool publishToWebService;
                                    bool isDemoServiceMode;
                                    // The return value is not needed, because both flags come back
                                    // false when the file has no appSettings element.
                                    TryGetEndpointInfo(doc, out publishToWebService, out isDemoServiceMode);

                                    if(existingEntry == null)
                                    {
                                        var newEntry = CreateEndpointEntry(baseAddressAttribute.Value, null, false);
                                        newEntry.PublishToWebService = publishToWebService;
                                        newEntry.IsDemoServiceMode = isDemoServiceMode;

                                        // Selects the first entry in the list, which is not
                                        // necessarily the one just created, and only when nothing
                                        // is selected yet.
                                        if (SelectedEndpoint == null)
                                            SelectedEndpoint = EndpointEntries.FirstOrDefault();

                                        newEntry.IsPinned = false;
                                    }
                                    else
                                    {
                                        // Flags are ORed, so a flag set by any source stays set.
                                        existingEntry.PublishToWebService = existingEntry.PublishToWebService || publishToWebService;
                                        existingEntry.IsDemoServiceMode = existingEntry.IsDemoServiceMode || isDemoServiceMode;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private static bool IsAddBaseAddressNode(XmlNode node)
        {
            if(node == null || node.Attributes == null)
            {
                return false;
            }

            return node.Attributes.OfType<XmlAttribute>().Any(a => a.Name == "baseAddress");
        }

        /// <summary>
        /// Reads the PublishToWebService and ServiceMode keys from the add elements under
        /// appSettings. Values are compared case-insensitively, so "true" and "DEMO" both count.
        /// When a key repeats, the last add element wins. Returns false only when there is no
        /// appSettings element; both out flags are then false.
        /// </summary>
        private bool TryGetEndpointInfo(XmlDocument configFileDocument, out bool isEndpointPublishedToWebService, out bool isDemoServiceMode)
        {
            isEndpointPublishedToWebService = false;
            isDemoServiceMode = false;

            var appSettingsElement = (XmlElement) configFileDocument.SelectSingleNode(APP_SETTINGS_ELEMENT_EXPRESSION);
            if(appSettingsElement == null)
            {
                return false;
            }

            foreach (var node in appSettingsElement.GetElementsByTagName("add").OfType<XmlNode>())
            {
                if(node != null && node.Attributes != null)
                {
                    var keyAttribute = node.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.Name == "key");
                    if(keyAttribute != null)
                    {
                        switch (keyAttribute.Value)
                        {
							case "PublishToWebService":
                            {
                                var valueAttribute = node.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.Name == "value");
                                isEndpointPublishedToWebService = valueAttribute != null && valueAttribute.Value != null && valueAttribute.Value.Equals("True", StringComparison.InvariantCultureIgnoreCase);
                                break;
                            }
                            case "ServiceMode":
                            {
                                var valueAttribute = node.Attributes.OfType<XmlAttribute>().FirstOrDefault(a => a.Name == "value");
                                isDemoServiceMode = valueAttribute != null && valueAttribute.Value != null && valueAttribute.Value.Equals("Demo", StringComparison.InvariantCultureIgnoreCase);
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Every validator here records a null error, so a call clears any errors stored for these
        /// properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateEndpointEntries();
            ValidateSelectedEndpoint();
            ValidateCanTouch();
            ValidateDatabaseUserPasswordResetView();
            ValidateIsResettingPassword();
        }

        /// <summary>
        /// Reuses or creates the password-reset child through the factory; a null in the view data
        /// clears the child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (EndpointSelectionViewData)viewData;

            _endpointEntries.CopyFromViewDataCollection(this, data.EndpointEntries);
            DatabaseUserPasswordResetView = data.DatabaseUserPasswordResetView != null
                ? ViewModelFactory.GetOrCreate<DatabaseUserPasswordResetViewModel>(this, data.DatabaseUserPasswordResetView)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (EndpointSelectionViewData)viewData;

            data.EndpointEntries = _endpointEntries.GetViewDataCollection<EndpointEntryViewData>();
            data.DatabaseUserPasswordResetView = DatabaseUserPasswordResetView != null
                ? DatabaseUserPasswordResetView.GetViewData<CoreComponent.CoreViewDatas.DatabaseUserPasswordResetViewData>()
                : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ReadOnlyObservableCollection<EndpointEntryViewModel> EndpointEntries { get; private set; }


        /// <summary>
        /// Skips entries with empty addresses or with addresses already present, ignoring case. An
        /// exception ends the loop, keeping entries added so far, and also skips setting the
        /// selection.
        /// </summary>
        private void BuildEntriesFromConfiguration()
        {
            try
            {
                foreach (var endpoint in ServiceConfigurationReader.GetEndpointEntries())
                {
                    if (!string.IsNullOrEmpty(endpoint.Address) && !_endpointEntries.Any(ee => ee.Address.Equals(endpoint.Address, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        endpoint.SetParentViewModel(this);
                        _endpointEntries.Add(endpoint);
                    }
                }

                SelectedEndpoint = EndpointEntries.FirstOrDefault();
            }
            catch (Exception)
            {
            }
        }

        private EndpointEntryViewModel _selectedEndpoint;

        [UsedImplicitly]
        public EndpointEntryViewModel SelectedEndpoint
        {
            get { return _selectedEndpoint; }
            // Afterwards only the selected entry has IsActive true; a null value, or one not in
            // the list, leaves every entry inactive.
            set
            {
                if (_selectedEndpoint != value)
                {
                    _selectedEndpoint = value;
                    foreach (EndpointEntryViewModel item in EndpointEntries)
                    {
                        item.IsActive = _selectedEndpoint == item;
                    }
                    FirePropertyChanged("SelectedEndpoint");
                }
            }
        }

        /// <summary>
        /// A local initialization builds the entry with this model's EntityId. Otherwise the view
        /// model service initializes it. Either way it is appended at the end of the list.
        /// </summary>
        public EndpointEntryViewModel CreateItemInEndpointEntries(bool localInitialization)
        {
            EndpointEntryViewModel item;
            if (localInitialization)
            {
                item = new EndpointEntryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<EndpointEntryViewModel>(this, 0);
            }

            _endpointEntries.Add(this, item);
            return item;
        }

        public void RemoveItemFromEndpointEntries(EndpointEntryViewModel item)
        {
            _endpointEntries.Remove(item);
        }

        /// <summary>
        /// Children are the base children, then every endpoint entry, then the password-reset view
        /// model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_endpointEntries.Cast<ViewModel>());
            children.Add(_databaseUserPasswordResetView);
            return children;
        }

        /// <summary>
        /// Routes the child to the matching property by name; other names go to the base class. The
        /// parent link is set in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "EndpointEntries")
                _endpointEntries.Add((EndpointEntryViewModel)childViewModel);
            else if (propertyName == "DatabaseUserPasswordResetView")
                _databaseUserPasswordResetView = (DatabaseUserPasswordResetViewModel)childViewModel;
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        [UsedImplicitly]
        public EndpointEntryViewModel CreateEndpointEntry()
        {
            var newEntry = new EndpointEntryViewModel();
            newEntry.InitNew();
            newEntry.SetParentViewModel(this);
            _endpointEntries.Insert(0, newEntry);
            SelectedEndpoint = newEntry;
            return newEntry;
        }

        private EndpointEntryViewModel CreatePinnedEndpointEntry(string address, string userName)
        {
            EndpointEntryViewModel entryViewModel = EndpointEntryViewModel.CreatePinned(address, userName);
            _endpointEntries.Add(this, entryViewModel);
            return entryViewModel;
        }

        /// <summary>
        /// Appends the entry with this model as parent; the constructor path uses it for addresses
        /// found in local config files.
        /// </summary>
        private EndpointEntryViewModel CreateEndpointEntry(string address, string userName, bool pinned)
        {
            EndpointEntryViewModel entryViewModel = EndpointEntryViewModel.Create(address, userName, pinned);
            _endpointEntries.Add(this, entryViewModel);
            return entryViewModel;
        }

        private void ValidateSelectedEndpoint()
        {
            string error = null;

            SetValidationError("SelectedEndpoint", error);
        }

        /// <summary>
        /// Plain auto-property: changing it raises no notification and triggers no validation.
        /// </summary>
        public bool CanTouch { get; set; }
        
        private void ValidateEndpointEntries()
        {
            string error = null;

            SetValidationError("EndpointEntries", error);
        }
        
        private void ValidateCanTouch()
        {
            string error = null;

            SetValidationError("CanTouch", error);
        }

        private DatabaseUserPasswordResetViewModel _databaseUserPasswordResetView;
        
        [UsedImplicitly]
        public DatabaseUserPasswordResetViewModel DatabaseUserPasswordResetView
        {
            get { return _databaseUserPasswordResetView; }
            set
            {
                // The parent link is set before Validate runs and before listeners are notified.
                if(_databaseUserPasswordResetView != value)
                {
                    _databaseUserPasswordResetView = value;
                    if(_databaseUserPasswordResetView != null)
                        _databaseUserPasswordResetView.SetParentViewModel(this);
                    
                    Validate();
                    FirePropertyChanged("DatabaseUserPasswordResetView");
                }
            }
        }

        private void ValidateDatabaseUserPasswordResetView()
        {
            string error = null;
            SetValidationError("DatabaseUserPasswordResetView", error);
        }

        private bool _isResettingPassword;
        
        /// <summary>
        /// Unlike the other setters, this one raises a change notification but does not re-run
        /// validation.
        /// </summary>
        public bool IsResettingPassword
        {
            get
            {
                return _isResettingPassword;
            }
            set
            {
                if(_isResettingPassword == value)
                {
                    return;
                }
                _isResettingPassword = value;
                FirePropertyChanged("IsResettingPassword");
            }
        }

        private void ValidateIsResettingPassword()
        {
            string error = null;

            SetValidationError("IsResettingPassword", error);
        }
    }
}
