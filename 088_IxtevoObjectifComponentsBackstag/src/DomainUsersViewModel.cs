/*
 * Searches a Windows domain, or the local machine's account store, for users who are not yet
 * database or organization users, and keeps them as child DomainUserViewModel items.
 * SearchDomainUsersAsync runs at most one search at a time on a background task. It calls
 * GetDomainUsers to query the directory, then dispatches a merge into DomainUsers that keeps
 * selected users and adds new distinct ones. CopyFromViewData supplies the domain names and the
 * import property mappings that decide which directory attributes feed each user field. AddChild,
 * GetChildren and the create and remove methods keep the child collection in step with the
 * framework.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Comparers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(DomainUsersViewData))]
  public class DomainUsersViewModel : ViewModel
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof(DomainUsersViewModel));
    private string _domainName;
    private string _domainNetBiosName;
    private readonly ViewModelCollection<DomainUserViewModel> _domainUsers = new ViewModelCollection<DomainUserViewModel>();
    private Dictionary<string, string> _importPropertyMappings;
    private bool _IsLoaded;
    private bool _IsWorking;
    /// <summary>
    /// Holds the running search task, or null when idle; the task clears it in its finally block so
    /// that a new search can start.
    /// </summary>
    private Task _workingTask;

    public DomainUsersViewModel()
    {
      DomainUsers = new ReadOnlyObservableCollection<DomainUserViewModel>(_domainUsers);
    }

    public string DomainName
    {
      get => _domainName;
      internal set
      {
        if (_domainName != value)
        {
          _domainName = value;
          FirePropertyChanged(nameof (DomainName));
        }
      }
    }

    public string DomainNetBiosName
    {
      get => _domainNetBiosName;
      internal set
      {
        if (_domainNetBiosName != value)
        {
          _domainNetBiosName = value;
          FirePropertyChanged(nameof (DomainNetBiosName));
        }
      }
    }

    public ReadOnlyObservableCollection<DomainUserViewModel> DomainUsers { get; private set; }

    public Dictionary<string, string> ImportPropertyMappings
    {
      get => _importPropertyMappings;
      internal set
      {
        if (_importPropertyMappings == value)
          return;
        _importPropertyMappings = value;
        FirePropertyChanged(nameof (ImportPropertyMappings));
      }
    }

    public bool IsCurrentDomain { get; set; }

    public bool IsLoaded
    {
      get => _IsLoaded;
      private set
      {
        if (_IsLoaded == value)
          return;
        _IsLoaded = value;
        FirePropertyChanged(nameof (IsLoaded));
      }
    }

    public bool IsWorking
    {
      get => _IsWorking;
      set
      {
        if (_IsWorking == value)
          return;
        _IsWorking = value;
        FirePropertyChanged(nameof (IsWorking));
      }
    }

    /// <summary>
    /// Children for the DomainUsers property go into the local list and all others go to the base;
    /// the parent link is set in both cases.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof (DomainUsers))
        _domainUsers.Add((DomainUserViewModel) childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      DomainUsersViewData domainUsersViewData = (DomainUsersViewData) viewData;
      DomainName = domainUsersViewData.DomainName;
      DomainNetBiosName = domainUsersViewData.DomainNetBiosName;
      ImportPropertyMappings = domainUsersViewData.ImportPropertyMappings;
      // The import mappings stored here are read later by GetDomainUsers, both to build the
      // queries and to read each user's fields.
      _domainUsers.CopyFromViewDataCollection(this, domainUsersViewData.DomainUsers);
    }

    /// <summary>
    /// With localInitialization the item is built and initialised here with this model's id;
    /// otherwise ViewModelService initialises it. In both cases it is added with this model as its
    /// parent.
    /// </summary>
    public DomainUserViewModel CreateItemInDomainUsers(bool localInitialization)
    {
      DomainUserViewModel domainUserViewModel;
      if (localInitialization)
      {
        domainUserViewModel = new DomainUserViewModel();
        domainUserViewModel.InitNew((EntityId) base.EntityId, (ViewModel) this);
      }
      else
        domainUserViewModel = ViewModelService.InitViewModel<DomainUserViewModel>((ViewModel) this, 0, (ConversationData) null);
      _domainUsers.Add((ViewModel) this, domainUserViewModel);
      return domainUserViewModel;
    }

    /// <summary>
    /// Returns an already completed task that carries the result; SearchDomainUsersAsync uses it
    /// when a search is flagged as working but no task is stored.
    /// </summary>
    private static Task FromResult<T>(T result)
    {
      TaskCompletionSource<T> completionSource = new TaskCompletionSource<T>();
      completionSource.SetResult(result);
      return completionSource.Task;
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_domainUsers.Cast<ViewModel>());
      return children;
    }

    private ConcurrentBag<DomainUserViewModel> GetDomainUsers(
      IList<DatabaseUserViewModel> existingDBUsers,
      IList<ExistingOrganizationUserViewModel> existingUsers,
      string searchTerm,
      UserCreationContext userCreationContext)
    {
      // When the domain name equals the machine name, the local account store is searched instead
      // of a domain, and the directory searcher setup below is skipped.
      bool flag1 = DomainName == Environment.MachineName;
      PrincipalContext principalContext = flag1 ? new PrincipalContext(ContextType.Machine) : new PrincipalContext(ContextType.Domain, DomainName);
      List<UserPrincipal> principals = new List<UserPrincipal>();
      string mappedActiveDirectoryProperty = ActiveDirectoryImportHelper.GetMappedActiveDirectoryProperty("FullName", ImportPropertyMappings);
      // True when FullName has no mapping or maps to the standard Name attribute; only then can
      // the directory query filter on the search term itself.
      bool nameIsMappedToDefaultADProperty = string.IsNullOrWhiteSpace(mappedActiveDirectoryProperty) || string.Equals(mappedActiveDirectoryProperty, "Name", StringComparison.InvariantCultureIgnoreCase);
      // With no term, or with a custom name mapping, one query fetches every user (Name "*") and
      // the term is applied in memory further down.
      if (string.IsNullOrEmpty(searchTerm) || !nameIsMappedToDefaultADProperty)
      {
        principals.Add(new UserPrincipal(principalContext)
        {
          Name = "*"
        });
      }
      else
      {
        // Wraps the term in wildcards and collapses doubled ones: "ab" becomes "*ab*", and "*ab"
        // becomes "**ab*" and then "*ab*". Two queries follow, one on the account name and one on
        // the display name.
        string str = $"*{searchTerm}*".Replace("**", "*");
        principals.Add(new UserPrincipal(principalContext)
        {
          SamAccountName = str
        });
        principals.Add(new UserPrincipal(principalContext)
        {
          DisplayName = str
        });
      }
      List<PrincipalSearcher> source = new List<PrincipalSearcher>();
      foreach (UserPrincipal userPrincipal in principals)
      {
        PrincipalSearcher principalSearcher = new PrincipalSearcher()
        {
          QueryFilter = (Principal) userPrincipal
        };
        if (!flag1)
        {
          // For domain searches the searcher pages 500 entries per request, stops at 250 results
          // per query, and also loads the extra attributes that the import mappings need.
          DirectorySearcher directorySearcher = (DirectorySearcher) principalSearcher.GetUnderlyingSearcher();
          directorySearcher.PageSize = 500;
          directorySearcher.SizeLimit = 250;
          ActiveDirectoryImportHelper.InitAdditionalActiveDirectoryPropertiesToLoad(directorySearcher, ImportPropertyMappings);
        }
        source.Add(principalSearcher);
      }
      ConcurrentBag<DomainUserViewModel> resultUsers = new ConcurrentBag<DomainUserViewModel>();
      Parallel.ForEach(source, (Action<PrincipalSearcher>) (searcher =>
      {
        foreach (UserPrincipal userPrincipal in searcher.FindAll().OfType<UserPrincipal>().ToList<UserPrincipal>())
        {
          // A login is the NetBIOS domain name, a backslash and the account name, e.g.
          // "CORP\jdoe", and it is compared ignoring case against existing logins.
          string userLogin = DomainNetBiosName + "\\" + userPrincipal.SamAccountName;
          // A user is skipped when it is already a database user, already an organization user, or
          // already collected by either query; the later Distinct in SearchDomainUsersAsync
          // removes any duplicate still left.
          if (!existingDBUsers.Any<DatabaseUserViewModel>((Func<DatabaseUserViewModel, bool>) (cur => cur.Login.Equals(userLogin, StringComparison.InvariantCultureIgnoreCase))) && !existingUsers.Any<ExistingOrganizationUserViewModel>((Func<ExistingOrganizationUserViewModel, bool>) (cur => cur.DatabaseUserLogin.Equals(userLogin, StringComparison.InvariantCultureIgnoreCase))) && !resultUsers.Any<DomainUserViewModel>((Func<DomainUserViewModel, bool>) (cur => cur.UserLogin == userLogin)))
          {
            string userPropertyFromActiveDirectory1 = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory(userPrincipal, "FullName", ImportPropertyMappings);
            string samAccountName = userPrincipal.SamAccountName;
            // Applies only in the one-query case with a term: the user is kept when either the
            // mapped full name or the account name contains the term, ignoring case. The term
            // "mil" keeps a user named "Jo Miller" even if the account name lacks it.
            if (!string.IsNullOrEmpty(searchTerm) && !nameIsMappedToDefaultADProperty && (string.IsNullOrWhiteSpace(userPropertyFromActiveDirectory1) || userPropertyFromActiveDirectory1.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) < 0) && (string.IsNullOrWhiteSpace(samAccountName) || samAccountName.IndexOf(searchTerm, StringComparison.InvariantCultureIgnoreCase) < 0))
              continue;
            DomainUserViewModel domainUserViewModel1 = new DomainUserViewModel()
            {
              Name = userPropertyFromActiveDirectory1,
              SamAccountName = samAccountName,
              UserLogin = userLogin,
              EMail = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory(userPrincipal, "EMail", ImportPropertyMappings),
              Initials = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory(userPrincipal, "Initials", ImportPropertyMappings),
              Mobile = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory(userPrincipal, "Mobile", ImportPropertyMappings),
              Phone = ActiveDirectoryImportHelper.GetUserPropertyFromActiveDirectory(userPrincipal, "Phone", ImportPropertyMappings)
            };
            domainUserViewModel1.SetLocalization(userCreationContext);
            domainUserViewModel1.InitNew((EntityId) null);
            DomainUserViewModel domainUserViewModel2 = domainUserViewModel1;
            resultUsers.Add(domainUserViewModel2);
          }
        }
      }));
      return resultUsers;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != (EntityId) null)
        yield return this.EntityId;
    }

    public void RemoveItemFromDomainUsers(DomainUserViewModel item)
    {
      _domainUsers.Remove(item);
    }

    public Task SearchDomainUsersAsync(
      IList<DatabaseUserViewModel> existingDBUsers,
      IList<ExistingOrganizationUserViewModel> existingUsers,
      string searchTerm,
      UserCreationContext userCreationContext)
    {
      // A search that is still running is returned to the caller instead of starting another one,
      // so repeated calls share one task.
      if (_workingTask != null && !_workingTask.IsCompleted)
        return _workingTask;
      // If IsWorking is set but no task is stored, a completed task is returned and nothing runs.
      // IsWorking is raised inside the task, so just after the task starts a caller can still see
      // it as false.
      return IsWorking ? FromResult<object>((object) null) : (_workingTask = Task.Factory.StartNew((Action) (() =>
      {
        try
        {
          IsWorking = true;
          Stopwatch stopwatch = new Stopwatch();
          stopwatch.Start();
          ConcurrentBag<DomainUserViewModel> domainUsers = GetDomainUsers(existingDBUsers, existingUsers, searchTerm, userCreationContext);
          stopwatch.Stop();
          // The collection change is handed to the view service's Dispatch instead of being made
          // on the worker thread.
          ViewModelService.ViewService.Dispatch((Action) (() =>
          {
            // Selected users survive a new search: they are collected first, the list is cleared,
            // and the list is refilled with them before any new results go in.
            List<DomainUserViewModel> list1 = DomainUsers.Where<DomainUserViewModel>((Func<DomainUserViewModel, bool>) (d => d.IsSelected)).ToList<DomainUserViewModel>();
            _domainUsers.Clear();
            foreach (DomainUserViewModel domainUserViewModel in list1)
              _domainUsers.Add(domainUserViewModel);
            // New results are deduplicated with DomainUserViewModelComparer and added only when
            // Contains finds no equal entry. For DomainUserViewModel that means the same login
            // ignoring case, so a selected user who is found again keeps the existing instance.
            foreach (DomainUserViewModel domainUserViewModel in domainUsers.Distinct<DomainUserViewModel>((IEqualityComparer<DomainUserViewModel>) new DomainUserViewModelComparer()))
            {
              if (!_domainUsers.Contains(domainUserViewModel))
                _domainUsers.Add(domainUserViewModel);
            }
          }));
          // The logged count is the raw bag size, taken before Distinct and before users already
          // in the list are dropped.
          string message = $"Duration for loading Users = {stopwatch.Elapsed.TotalMilliseconds}ms ({(object) stopwatch.Elapsed})" + Environment.NewLine + string.Format("Users found: {0}", (object) domainUsers.Count);
          _logger.Info((object) message);
        }
        catch (Exception ex)
        {
          // Errors are logged and not rethrown, so the returned task completes normally even when
          // the search fails.
          string message = string.Format("An error occured while trying to find the domain users for domain '{0}'", (object) DomainName);
          ErrorProvider.Instance.LogError(message, ex);
        }
        finally
        {
          // Runs on success and on failure alike, clearing the stored task and the flag so that
          // the next call can start a fresh search.
          _workingTask = (Task) null;
          IsWorking = false;
        }
      })));
    }

    public string ToFullString()
    {
      return string.Format("DomainNetBiosName={0} (DomainName={1}, IsCurrentDomain={2})", (object) DomainNetBiosName, (object) DomainName, (object) IsCurrentDomain);
    }

    public override string ToString()
    {
      return DomainNetBiosName;
    }
  }
}
