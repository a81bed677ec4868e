/*
 * Drives a dialog for picking users from the local machine and from Active Directory domains.
 * InitDomainsAsync loads, on a background task, an entry for the local machine plus the current
 * domain when its NetBIOS name resolves and a domain controller is found. It then adds them on the
 * UI dispatcher and selects the current domain, or else the first entry. GetAdditionalDomainsAsync
 * later adds the other forest domains, resolved in parallel, skipping NetBIOS names already
 * listed. Selecting a domain subscribes to its users' IsSelected changes, which keep the
 * three-state AllElementsAreChecked header and SelectedUsers in step, while setting the header
 * toggles the users in turn.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using log4net;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.DirectoryServices;
    using System.DirectoryServices.ActiveDirectory;
    using System.Linq;
    using System.Threading.Tasks;

    [ViewModel(typeof(SelectDomainUsersDialogData))]
    public class SelectDomainUsersDialogModel : ViewModel
    {
        #region Fields

        /// <summary>
        /// Three-state header value: true when every user of the selected domain is checked, false
        /// when none is, null when the selection is mixed.
        /// </summary>
        private bool? _allElementsAreChecked = false;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SelectDomainUsersDialogModel));
        /// <summary>
        /// Once true, InitDomainsAsync returns at once instead of reloading the domain list.
        /// </summary>
        private bool _areDomainUsersInitialized;
        /// <summary>
        /// Backing list behind the read-only DomainUsersViews; it is changed here, from the
        /// dispatcher actions and through the framework's AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<DomainUsersViewModel> _domainUsersViews = new ViewModelCollection<DomainUsersViewModel>();
        private IEnumerable<DatabaseUserViewModel> _existingDatabaseUsers;
        private IEnumerable<ExistingOrganizationUserViewModel> _existingOrganizationUsers;
        private Dictionary<string, string> _importPropertyMappings;
        /// <summary>
        /// Set while a background load runs; GetAdditionalDomainsAsync checks it to avoid starting
        /// a second forest scan.
        /// </summary>
        private bool _isWorking;
        private DomainUsersViewModel _selectedDomain;
        private bool _showDisabledUsers;
        private UserCreationContext _userCreationContext;
        #endregion

        #region Constructor
        public SelectDomainUsersDialogModel()
        {
            // The wrapper is a live view over _domainUsersViews, so later additions and removals
            // show up through DomainUsersViews without replacing the property.
            DomainUsersViews = new ReadOnlyObservableCollection<DomainUsersViewModel>(_domainUsersViews);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value that indicates if all checkboxes are checked.
        /// </summary>
        public bool? AllElementsAreChecked
        {
            get => _allElementsAreChecked;
            set
            {
                // The early exit also covers null arriving while the state is already mixed, so
                // that case changes nothing.
                if (_allElementsAreChecked != value)
                {
                    // A null value is taken as the next step of a three-state checkbox click and
                    // turned into a real state: from fully checked it becomes false, so everything
                    // is cleared.
                    if (value == null && _allElementsAreChecked == true)
                    {
                        // From full to empty
                        value = false;
                    }
                    else if (value == null && _allElementsAreChecked != true)
                    {
                        // From fully unchecked a null becomes true, so the visible users get
                        // checked.
                        if (_allElementsAreChecked == false)
                        {
                            value = true;
                        }
                    }

                    // The stored value is not taken from value directly; the users are toggled
                    // first and the header is then recomputed from them. For example, checking all
                    // while one user is hidden leaves that user unchecked, so the header ends up
                    // null rather than true.
                    ToggleAllElements(value);
                    UpdateAllElementsAreChecked(SelectedDomain);
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the DomainUsersViews currently have been initialized or not.
        /// </summary>
        public bool AreDomainUsersInitialized
        {
            get => _areDomainUsersInitialized;
            set
            {
                if (_areDomainUsersInitialized != value)
                {
                    _areDomainUsersInitialized = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the domain users collection.
        /// </summary>
        public ReadOnlyObservableCollection<DomainUsersViewModel> DomainUsersViews { get; private set; }

        /// <summary>
        /// Gets or sets the existing database users.
        /// </summary>
        public IEnumerable<DatabaseUserViewModel> ExistingDatabaseUsers
        {
            // Falls back to an empty sequence so callers can enumerate without a null check when
            // nothing was assigned.
            get => _existingDatabaseUsers ?? Enumerable.Empty<DatabaseUserViewModel>();
            set => _existingDatabaseUsers = value;
        }

        /// <summary>
        /// Gets or sets the existing organization users.
        /// </summary>
        public IEnumerable<ExistingOrganizationUserViewModel> ExistingOrganizationUsers
        {
            // Same empty-sequence fallback as ExistingDatabaseUsers.
            get => _existingOrganizationUsers ?? Enumerable.Empty<ExistingOrganizationUserViewModel>();
            set => _existingOrganizationUsers = value;
        }

        /// <summary>
        /// Gets a mapping between user configuration and import fields.
        /// </summary>
        public Dictionary<string, string> ImportPropertyMappings
        {
            get => _importPropertyMappings;
            internal set
            {
                // Compared by reference, so a different dictionary with equal contents still
                // raises a change notification.
                if (!ReferenceEquals(_importPropertyMappings, value))
                {
                    _importPropertyMappings = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Reports true to the base ViewModel for every instance of this dialog.
        /// </summary>
        public override bool IsAutoRefreshDisabled => true;

        /// <summary>
        /// Gets or sets whether is async operation is currently working.
        /// </summary>
        public bool IsWorking
        {
            get => _isWorking;
            set
            {
                if (_isWorking != value)
                {
                    _isWorking = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected domain.
        /// </summary>
        public DomainUsersViewModel SelectedDomain
        {
            get => _selectedDomain;
            set
            {
                if (!ReferenceEquals(_selectedDomain, value))
                {
                    _selectedDomain = value;
                    // Subscribes to the new domain's users and recomputes the header before
                    // listeners hear of the change. A null domain skips both steps.
                    InitDomainUsers(_selectedDomain);
                    FirePropertyChanged();
                    // The selected users are read from the selected domain, so switching domains
                    // changes that set too.
                    FirePropertyChanged(nameof(SelectedUsers));
                }
            }
        }

        /// <summary>
        /// Gets or sets a collection of selected user view models.
        /// </summary>
        public IEnumerable<DomainUserViewModel> SelectedUsers
        {
            get
            {
                if (SelectedDomain is null)
                {
                    return Enumerable.Empty<DomainUserViewModel>();
                }

                // Lazy filter over the current domain's users, so each enumeration reflects the
                // IsSelected flags as they are at that moment.
                return SelectedDomain.DomainUsers.Where(cur => cur.IsSelected);
            }
            set
            {
                if (SelectedDomain is null)
                {
                    return;
                }

                // Clears the current selection first, so only the users in value end up selected.
                foreach (var item in SelectedDomain.DomainUsers.Where(cur => cur.IsSelected))
                {
                    item.IsSelected = false;
                }

                // Items in value are marked without checking that they belong to SelectedDomain.
                // Each change also reaches User_PropertyChanged when that user is subscribed.
                foreach (var item in value)
                {
                    item.IsSelected = true;
                }

                FirePropertyChanged("SelectedElements");
            }
        }

        /// <summary>
        /// Gets or sets whether to show or hide disabled users.
        /// </summary>
        public bool ShowDisabledUsers
        {
            get => _showDisabledUsers;
            set
            {
                if (_showDisabledUsers != value)
                {
                    _showDisabledUsers = value;
                    FirePropertyChanged();
                }
            }
        }

        public UserCreationContext UserCreationContext
        {
            get => _userCreationContext;
            set
            {
                // Assigning the current value returns early and raises no notification.
                if (_userCreationContext == value)
                {
                    return;
                }

                _userCreationContext = value;
                FirePropertyChanged();
            }
        }
        
        #endregion

        #region Composition

        /// <summary>
        /// Adds a child view model to the correct view model collection.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The framework routes children by the name of their property; only DomainUsersViews
            // is held here, and anything else goes to the base class.
            switch (propertyName)
            {
                case "DomainUsersViews":
                    _domainUsersViews.Add((DomainUsersViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Hooking up the parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        /// <summary>
        /// Attach to the property changed event of the domain users
        /// </summary>
        /// <param name="domain">The domain whose users need to be attached.</param>
        public void AttachToUsers(DomainUsersViewModel domain)
        {
            // The removal before the addition keeps a user that is selected again from getting a
            // second handler, which would run the header update twice per change.
            foreach (DomainUserViewModel childUser in domain.DomainUsers)
            {
                childUser.PropertyChanged -= User_PropertyChanged;
                childUser.PropertyChanged += User_PropertyChanged;
            }
        }

        /// <summary>
        /// Copies an instance of ViewData to this view model instance.
        /// </summary>
        /// <param name="viewData">The view data to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the framework hands over view data of any other type.
            var viewDataOfThisViewModelType = (SelectDomainUsersDialogData)viewData;

            // The mappings are stored before the domain collection is copied from the view data.
            ImportPropertyMappings = viewDataOfThisViewModelType.ImportPropertyMappings;
            _domainUsersViews.CopyFromViewDataCollection(this, viewDataOfThisViewModelType.DomainUsersViews);
        }

        /// <summary>
        /// Creates a new item in the DomainUsersViews collection.
        /// </summary>
        /// <returns>The newly created item.</returns>
        public DomainUsersViewModel CreateItemInDomainUsersViews(bool localInitialization)
        {
            DomainUsersViewModel newItem;

            // When true the item is built here, tied to this dialog's EntityId and to this dialog
            // as parent; otherwise the framework's ViewModelService creates and initialises it.
            if (localInitialization)
            {
                newItem = new DomainUsersViewModel();
                newItem.InitNew(base.EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<DomainUsersViewModel>(this);
            }

            _domainUsersViews.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Returns a completed <see cref="Task"/> with the specified <paramref name="result"/> as result.
        /// </summary>
        private static Task FromResult<T>(T result)
        {
            // Builds a task that is already finished, so the early-exit paths of the async methods
            // still hand callers something they can await or continue on.
            var completionSource = new TaskCompletionSource<T>();
            completionSource.SetResult(result);
            return completionSource.Task;
        }

        /// <summary>
        /// Gets the additional domains available to the current active directory.
        /// </summary>
        public Task GetAdditionalDomainsAsync()
        {
            // A load already in progress makes this call a no-op that returns a finished task.
            if (IsWorking)
            {
                return FromResult<object>(null);
            }

            // The Active Directory calls can block for a long time, so they run on a thread-pool
            // task away from the UI thread.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IsWorking = true;
                    Stopwatch timer = new Stopwatch();
                    timer.Start();
                    var domains = GetForestDomains();
                    timer.Stop();
                    var msg = $"Duration for loading forest domains = {timer.Elapsed.TotalMilliseconds}ms ({timer.Elapsed})";
                    _logger.Info(msg);
                    // The observable collection is bound to the view, so new entries are added
                    // through the view service's dispatcher rather than from this background
                    // thread.
                    ViewModelService.ViewService.Dispatch(new Action(() =>
                    {
                        // New domains are added in NetBIOS-name order.
                        foreach (var domainUsersViewModel in domains.OrderBy(d => d.DomainNetBiosName))
                        {
                            // Skips any domain whose NetBIOS name is already listed; the current
                            // domain added by InitDomainsAsync is one such case.
                            if (_domainUsersViews.All(d => d.DomainNetBiosName != domainUsersViewModel.DomainNetBiosName))
                            {
                                _domainUsersViews.Add(domainUsersViewModel);
                            }
                        }
                    }));
                }
                catch (Exception)
                {
                    // ignore the exception but do not show it to the user, because this is not a critical error
                }
                finally
                {
                    // Runs whether or not the scan failed, so a later call is not blocked forever.
                    IsWorking = false;
                }
            });
        }

        #region Composition Children Handling Methods

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // Adds the domain entries to the children the framework walks through.
            list.AddRange(_domainUsersViews.Cast<ViewModel>());

            return list;
        }
        #endregion

        /// <summary>
        /// Builds one entry for each reachable domain in the current forest other than the current
        /// domain. Any error is logged, and whatever was collected so far is still returned.
        /// </summary>
        private IEnumerable<DomainUsersViewModel> GetForestDomains()
        {
            Domain currentDomain;
            _logger.Info("Loading forest domains...");
            var domains = new List<DomainUsersViewModel>();

            try
            {
                currentDomain = null;

                try
                {
                    // GetCurrentDomain throws ActiveDirectoryObjectNotFoundException when the
                    // current context belongs to no domain; currentDomain then stays null and no
                    // forest domain is skipped as current.
                    currentDomain = Domain.GetCurrentDomain();
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                }

                // Domains are checked in parallel because each check may wait on network lookups.
                // The result order is therefore undefined, which is why callers sort it.
                Parallel.ForEach(
                    Forest.GetCurrentForest().Domains.OfType<Domain>(),
                    domain =>
                    {
                        if (currentDomain != null && domain.Name == currentDomain.Name)
                        {
                            // exclude current domain - is already in the list
                            return;
                        }

                        // Domains whose controllers cannot be discovered are dropped before the
                        // NetBIOS lookup, which would otherwise have to wait for an unreachable
                        // server.
                        if (!HasValidDomainControllers(domain))
                        {
                            // this prevents errors and enormous duration when no 
                            // valid domain controllers could be reached.
                            _logger.Info($"Domain '{domain.Name}' has no valid domain controllers and was skipped.");
                            return;
                        }

                        var domainNetBiosName = GetNetbiosDomainName(domain.Name);
                        if (string.IsNullOrEmpty(domainNetBiosName))
                        {
                            // no domain found with the specified name. 
                            // This is an error or could mean the domain controller is down.
                            return;
                        }

                        var domainUsersViewModel =
                            new DomainUsersViewModel
                            {
                                DomainName = domain.Name,
                                DomainNetBiosName = domainNetBiosName,
                                ImportPropertyMappings = ImportPropertyMappings
                            };

                        // Unlike CreateItemInDomainUsersViews, no EntityId or parent is passed
                        // here.
                        domainUsersViewModel.InitNew(null);
                        // List<T> is not thread-safe, so the parallel bodies add to it under a
                        // lock on the list itself.
                        lock (domains)
                        {
                            domains.Add(domainUsersViewModel);
                        }
                    });

                // Entries are sorted as strings only for the log message; the returned list keeps
                // the order in which the threads finished.
                var info = $"Found forest domains:{Environment.NewLine}{string.Join(Environment.NewLine, domains.Select(d => d.ToFullString()).OrderBy(s => s))}";
                _logger.Info(info);
            }
            catch (ActiveDirectoryOperationException ex)
            {
                _logger.Error(ex.Message, ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }

            return domains;
        }

        /// <summary>
        /// Resolves a DNS domain name to its NetBIOS name in two LDAP steps: read
        /// configurationNamingContext from the domain's RootDSE, then search the Partitions
        /// container one level deep for the crossRef whose dnsRoot matches and that has a
        /// netBIOSName. An empty string means no match or a failure.
        /// </summary>
        public string GetNetbiosDomainName(string dnsDomainName)
        {
            try
            {
                var directoryEntry = new DirectoryEntry(string.Format(@"LDAP://{0}/RootDSE", dnsDomainName));
                // Indexing [0] throws when the attribute is missing; the catch below turns that
                // into an empty result.
                var configurationNamingContext = directoryEntry.Properties["configurationNamingContext"][0].ToString();

                var crossRef = new DirectoryEntry("LDAP://cn=Partitions," + configurationNamingContext);
                var searcher = new DirectorySearcher(crossRef);
                searcher.SearchScope = SearchScope.OneLevel;
                searcher.Filter = string.Format("(&(objectcategory=Crossref)(dnsRoot={0})(netBIOSName=*))", dnsDomainName);
                searcher.PropertiesToLoad.Add("netbiosname");

                var result = searcher.FindOne();
                // FindOne returns null when no crossRef matches, which gives the empty-string
                // result below.
                if (result is { })
                {
                    return result.Properties["netbiosname"][0].ToString();
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format("Could not retrieve the netbiosname for domain '{0}'. This could mean the domain controller is down.", dnsDomainName);
                ErrorProvider.Instance.LogError(errorMessage, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Method to get observed entity ids.
        /// </summary>
        /// <returns><code>IEnumerable</code> type of  <code>EntityId</code> Can return one or more entity ids in a sequence.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null, otherwise only this dialog's own id.
            if (EntityId is { })
            {
                yield return EntityId;
            }
        }

        private bool HasValidDomainControllers(Domain domain)
        {
            try
            {
                // Any exception counts as having no controllers, so a lookup failure simply
                // excludes the domain.
                return domain.FindAllDiscoverableDomainControllers().Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Init teh domain users of the given domain.
        /// </summary>
        /// <param name="domain">The domain whose users will be initalized.</param>
        private void InitDomainUsers(DomainUsersViewModel domain)
        {
            // A null domain leaves the header state untouched.
            if (domain is null)
            {
                return;
            }

            // Attach to all prop changed
            AttachToUsers(domain);

            // Update the AllElementsAreChecked property of the domain
            UpdateAllElementsAreChecked(domain);
        }

        /// <summary>
        /// Gets the available domains of the current active directory.
        /// </summary>
        public Task InitDomainsAsync()
        {
            // Runs only once; after the first load, further calls return a finished task without
            // touching the list.
            if (AreDomainUsersInitialized)
            {
                return FromResult<object>(null);
            }

            // The list is cleared on the caller's thread before the background load starts.
            _domainUsersViews.Clear();
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IsWorking = true;
                    var timer = new Stopwatch();
                    timer.Start();
                    var resultUsers = LoadCurrentDomains();
                    timer.Stop();
                    var msg = $"Duration for loading current domains = {timer.Elapsed.TotalMilliseconds}ms ({timer.Elapsed})";
                    _logger.Info(msg);
                    ViewModelService.ViewService.Dispatch(new Action(() =>
                    {
                        foreach (var domainUsersViewModel in resultUsers)
                        {
                            _domainUsersViews.Add(domainUsersViewModel);
                        }

                        // Prefers the entry flagged as the current domain; without one, the
                        // local-machine entry added first by LoadCurrentDomains is chosen. Going
                        // through the property setter subscribes to that domain's users.
                        SelectedDomain = DomainUsersViews.FirstOrDefault(cur => cur.IsCurrentDomain) ?? DomainUsersViews.FirstOrDefault();
                    }));
                }
                finally
                {
                    IsWorking = false;
                    AreDomainUsersInitialized = true;
                }
            });
        }

        /// <summary>
        /// Always starts with an entry for the local machine, using the machine name as both domain
        /// name and NetBIOS name. The current domain is appended only when its NetBIOS name
        /// resolves and a controller is discoverable. Errors are logged, and the list built so far,
        /// at least the local entry, is returned.
        /// </summary>
        private List<DomainUsersViewModel> LoadCurrentDomains()
        {
            var resultUsers = new List<DomainUsersViewModel>();

            try
            {
                var localUsers = new DomainUsersViewModel
                {
                    DomainNetBiosName = Environment.MachineName,
                    DomainName = Environment.MachineName,
                    ImportPropertyMappings = ImportPropertyMappings
                };
                localUsers.InitNew(null);
                resultUsers.Add(localUsers);

                Domain currentDomain = null;
                try
                {
                    currentDomain = Domain.GetCurrentDomain();
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {                    
                }

                if (currentDomain != null)
                {
                    var domainNetBiosName = GetNetbiosDomainName(currentDomain.Name);
                    if (!string.IsNullOrEmpty(domainNetBiosName))
                    {
                        // domain could be found. Check if the domain controllers could be reached
                        if (HasValidDomainControllers(currentDomain))
                        {
                            var domainUsersViewModel =
                                new DomainUsersViewModel
                                {
                                    DomainName = currentDomain.Name,
                                    DomainNetBiosName = domainNetBiosName,
                                    IsCurrentDomain = true,
                                    ImportPropertyMappings = ImportPropertyMappings
                                };

                            resultUsers.Add(domainUsersViewModel);
                        }
                    }
                }
            }
            catch (ActiveDirectoryOperationException adEx)
            {
                ErrorProvider.Instance.LogError("The active directory is down or unreachable", adEx);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError("An unexpected error occured while enumerating available domains", ex);
            }

            return resultUsers;
        }

        public void RemoveItemFromDomainUsersViews(DomainUsersViewModel item)
        {
            // Removes the entry from the backing list; no handlers are detached from its users
            // here.
            _domainUsersViews.Remove(item);
        }

        /// <summary>
        /// Toggle all checkboxes to the specified state.
        /// </summary>
        /// <remarks>
        /// If no state is specified, nothing is changed.
        /// If true is specified, all visible users are checked; if false, all users are unchecked.
        /// </remarks>
        private void ToggleAllElements(bool? selected)
        {
            // A null state leaves every user unchanged.
            if (!selected.HasValue)
            {
                return;
            }

            // Checking only touches users visible in the list, while clearing touches every user.
            // Hidden users therefore stay unchecked after a check-all, but lose their check on a
            // clear-all.
            if (selected.Value)
            {
                // User selects "toggle all checkboxes", we check all users
                foreach (var user in SelectedDomain.DomainUsers.Where(u => u.IsVisibleInList))
                {
                    user.IsSelected = true;
                }
            }
            else
            {
                // User unselects "toggle all checkboxes", we clear all checks
                foreach (var user in SelectedDomain.DomainUsers)
                {
                    user.IsSelected = false;
                }
            }
        }

        private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter; other property changes on a user are ignored.
            if (e.PropertyName == nameof(DomainUserViewModel.IsSelected))
            {
                // Handlers stay attached to the users of every domain that was once selected, so
                // events from domains that are no longer selected are filtered out here.
                if (SelectedDomain.DomainUsers.Contains(sender as DomainUserViewModel))
                {
                    // If the user changes one child item, the header checkbox must be updated
                    UpdateAllElementsAreChecked(SelectedDomain);
                    FirePropertyChanged(nameof(SelectedUsers));
                }
            }
        }

        /// <summary>
        /// Update the state of the AllElementsAreChecked prop.
        /// </summary>
        /// <param name="domain">The domain whose users must be checked.</param>
        public void UpdateAllElementsAreChecked(DomainUsersViewModel domain)
        {
            // With no domain the header falls back to unchecked.
            if (domain is null)
            {
                _allElementsAreChecked = false;
                FirePropertyChanged(nameof(AllElementsAreChecked));
                return;
            }

            // The Count guard keeps an empty domain from counting as fully selected, since All is
            // true on an empty sequence. With zero users the header is false. With three users of
            // which two are selected, both flags are false and the header becomes null.
            var allSelected = domain.DomainUsers.Count > 0 && domain.DomainUsers.All(cur => cur.IsSelected);
            var allUnselected = domain.DomainUsers.All(cur => !cur.IsSelected);

            if (allSelected)
            {
                // The field is written directly instead of through the setter, because the setter
                // would toggle the users again.
                _allElementsAreChecked = true;
            }
            else if (allUnselected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            FirePropertyChanged(nameof(AllElementsAreChecked));
        }

        public string GetUserCreationContextAsString()
        {
            // Organization and Project map to their own names; any other value, including Database
            // itself, falls back to the name of Database. For example, Project gives "Project".
            return UserCreationContext switch
            {
                UserCreationContext.Organization => UserCreationContext.Organization.ToString(),
                UserCreationContext.Project => UserCreationContext.Project.ToString(),
                _ => UserCreationContext.Database.ToString(),
            };
        }
    }
}
