/*
 * Shows license counts and the users holding a named-user license for the license management
 * screen. Refresh asks the DatabaseUserService operation QueryLicenseManagementView to fill this
 * view model. CopyFromViewData then takes counts, expiration time, client limits and the user list
 * from LicenseManagementViewData, caps the available counts by those limits and creates a license
 * report once. Scalar properties have internal setters and raise PropertyChanged only on real
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(LicenseManagementViewData))]
  public class LicenseManagementViewModel : ViewModel
  {
    #region Properties

    /// <summary>
    /// Looks the headline up on every read; a localized result starting with '@' is returned as an
    /// empty string instead of being shown.
    /// </summary>
    public string Name
    {
      get
      {
        string retVal = (string)LocalizationService.Localize("LicenseManagementView_Headline_UsersWithNamedUserLicense");
        if (retVal.StartsWith("@"))
          return string.Empty;

        return retVal;
      }
    }

    private bool _isAdministrativeMode;
    public bool IsAdministrativeMode
    {
      get { return _isAdministrativeMode; }
      internal set
      {
        if (_isAdministrativeMode != value)
        {
          _isAdministrativeMode = value;
          FirePropertyChanged(nameof(IsAdministrativeMode));
        }
      }
    }

    private long _availableFloatingLicenses;
    public long AvailableFloatingLicenses
    {
      get { return _availableFloatingLicenses; }
      internal set
      {
        if (_availableFloatingLicenses != value)
        {
          _availableFloatingLicenses = value;
          FirePropertyChanged(nameof(AvailableFloatingLicenses));
        }
      }
    }

    private long _availableNamedUserLicenses;
    public long AvailableNamedUserLicenses
    {
      get { return _availableNamedUserLicenses; }
      internal set
      {
        if (_availableNamedUserLicenses != value)
        {
          _availableNamedUserLicenses = value;
          FirePropertyChanged(nameof(AvailableNamedUserLicenses));
        }
      }
    }

    private long _allocatedFloatingLicenses;
    public long AllocatedFloatingLicenses
    {
      get { return _allocatedFloatingLicenses; }
      internal set
      {
        if (_allocatedFloatingLicenses != value)
        {
          _allocatedFloatingLicenses = value;
          FirePropertyChanged(nameof(AllocatedFloatingLicenses));
        }
      }
    }

    private long _allocatedNamedUserLicenses;
    public long AllocatedNamedUserLicenses
    {
      get { return _allocatedNamedUserLicenses; }
      internal set
      {
        if (_allocatedNamedUserLicenses != value)
        {
          _allocatedNamedUserLicenses = value;
          FirePropertyChanged(nameof(AllocatedNamedUserLicenses));
        }
      }
    }

    /// <summary>
    /// Null when the view data supplies no expiration time.
    /// </summary>
    private DateTime? _firstLicenseExpirationTime;
    public DateTime? FirstLicenseExpirationTime
    {
      get { return _firstLicenseExpirationTime; }
      internal set
      {
        if (_firstLicenseExpirationTime != value)
        {
          _firstLicenseExpirationTime = value;
          FirePropertyChanged(nameof(FirstLicenseExpirationTime));
        }
      }
    }

    private readonly ViewModelCollection<DatabaseUserViewModel> _databaseUsersWithNamedUserLicense = new ViewModelCollection<DatabaseUserViewModel>();
    public System.Collections.ObjectModel.ReadOnlyObservableCollection<DatabaseUserViewModel> DatabaseUsersWithNamedUserLicense { get; private set; }
    /// <summary>
    /// Local initialization builds the user view model without view data and ties it to this entity
    /// id and parent; otherwise ViewModelService creates it. In both cases it is appended to the
    /// list before being returned.
    /// </summary>
    public DatabaseUserViewModel CreateItemInDatabaseUsersWithNamedUserLicense(bool localInitialization)
    {
      DatabaseUserViewModel retVal;
      if (localInitialization)
      {
        // Do not create view data
        retVal = new DatabaseUserViewModel();
        retVal.InitNew(EntityId, this);
      }
      else
      {
        retVal = ViewModelService.InitViewModel<DatabaseUserViewModel>(this);
      }

      _databaseUsersWithNamedUserLicense.Add(this, retVal);

      return retVal;
    }

    public void RemoveItemFromDatabaseUsersWithNamedUserLicense(DatabaseUserViewModel item)
    {
      _databaseUsersWithNamedUserLicense.Remove(item);
    }
    #endregion Properties

    public LicenseManagementViewModel()
    {
      DatabaseUsersWithNamedUserLicense = new System.Collections.ObjectModel.ReadOnlyObservableCollection<DatabaseUserViewModel>(_databaseUsersWithNamedUserLicense);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> retVal = base.GetChildren();
      retVal.AddRange(_databaseUsersWithNamedUserLicense.Cast<ViewModel>());
      return retVal;
    }

    /// <summary>
    /// Children for DatabaseUsersWithNamedUserLicense must be DatabaseUserViewModel or the cast
    /// throws; other names go to the base class, and every child gets this instance as parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case nameof(DatabaseUsersWithNamedUserLicense):
          _databaseUsersWithNamedUserLicense.Add((DatabaseUserViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (LicenseManagementViewData)viewData;

      // Each assignment goes through its setter, so a changed value raises PropertyChanged at
      // once, even for available counts that are capped again below.
      IsAdministrativeMode = data.IsAdministrativeMode;
      AvailableFloatingLicenses = data.AvailableFloatingLicenses;
      AvailableNamedUserLicenses = data.AvailableNamedUserLicenses;
      AllocatedFloatingLicenses = data.AllocatedFloatingLicenses;
      AllocatedNamedUserLicenses = data.AllocatedNamedUserLicenses;
      FirstLicenseExpirationTime = data.FirstLicenseExpirationTime;
      CurrentlyUsedFloatingLicenses = data.CurrentlyUsedFloatingLicenses;
      CurrentlyUsedNamedUserLicenses = data.CurrentlyUsedNamedUserLicenses;
      
      // The limits must be assigned before the capping steps further down, which read them back
      // through the properties.
      AllowedNumberOfAllocatedTotalClientLicenses = data.AllowedNumberOfAllocatedTotalClientLicenses;
      AllowedNumberOfAllocatedFloatingClientLicenses = data.AllowedNumberOfAllocatedFloatingClientLicenses;
      AllowedNumberOfAllocatedNamedUserClientLicenses = data.AllowedNumberOfAllocatedNamedUserClientLicenses;

      _databaseUsersWithNamedUserLicense.CopyFromViewDataCollection(this, data.DatabaseUsersWithNamedUserLicense);

      // A null limit leaves a count as the view data gave it. With 10 available floating licenses,
      // a floating limit of 8 and a total limit of 5, the floating count becomes min(8, 10) = 8
      // and then min(5, 8) = 5. The total limit caps each count separately, so floating and
      // named-user counts may each reach it.
      if (AllowedNumberOfAllocatedFloatingClientLicenses.HasValue)
      {
        AvailableFloatingLicenses = Math.Min(AllowedNumberOfAllocatedFloatingClientLicenses.Value, AvailableFloatingLicenses);
      }
      if (AllowedNumberOfAllocatedNamedUserClientLicenses.HasValue)
      {
        AvailableNamedUserLicenses = Math.Min(AllowedNumberOfAllocatedNamedUserClientLicenses.Value, AvailableNamedUserLicenses);
      }
      if (AllowedNumberOfAllocatedTotalClientLicenses.HasValue)
      {
        AvailableFloatingLicenses = Math.Min(AllowedNumberOfAllocatedTotalClientLicenses.Value, AvailableFloatingLicenses);
        AvailableNamedUserLicenses = Math.Min(AllowedNumberOfAllocatedTotalClientLicenses.Value, AvailableNamedUserLicenses);
      }

      // Runs after every copy but builds the report only the first time.
      InitLicenseReport();
    }
    /// <summary>
    /// Creates a report with no entity id and default settings when none exists; a report already
    /// assigned, including one set through the public setter, is kept.
    /// </summary>
    private void InitLicenseReport()
    {
      if (LicenseReport != null)
        return;

      var report = new LicenseReportViewModel();
      report.InitNew(null);
      report.InitDefaultSettings();
      LicenseReport = report;
    }

    /// <summary>
    /// Yields the EntityId when set, otherwise nothing.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    #region Count of currently used licenses

    /// <summary>
    /// Copied from the view data as is; unlike the available counts, the currently used counts are
    /// not capped by the client limits.
    /// </summary>
    private long _currentlyUsedFloatingLicenses;
    public long CurrentlyUsedFloatingLicenses
    {
      get { return _currentlyUsedFloatingLicenses; }
      internal set
      {
        if (_currentlyUsedFloatingLicenses != value)
        {
          _currentlyUsedFloatingLicenses = value;
          FirePropertyChanged(nameof(CurrentlyUsedFloatingLicenses));
        }
      }
    }

    private long _currentlyUsedNamedUserLicenses;
    public long CurrentlyUsedNamedUserLicenses
    {
      get { return _currentlyUsedNamedUserLicenses; }
      internal set
      {
        if (_currentlyUsedNamedUserLicenses != value)
        {
          _currentlyUsedNamedUserLicenses = value;
          FirePropertyChanged(nameof(CurrentlyUsedNamedUserLicenses));
        }
      }
    }
    #endregion Count of currently used licenses

    #region Service calls

    /// <summary>
    /// Names the service type and operation as strings, passes this view model both alone and in an
    /// array plus an empty view model sequence, and hands executeAsync through unchanged.
    /// </summary>
    public override void Refresh(bool executeAsync)
    {
      ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService",
        "QueryLicenseManagementView",
        this,
        new[] { this },
        System.Linq.Enumerable.Empty<ViewModel>(),
        executeAsync);
    }
    #endregion Service calls

    #region client license limits

    /// <summary>
    /// Null means no limit of this kind, and CopyFromViewData then skips the matching cap.
    /// </summary>
    private long? _allowedNumberOfAllocatedTotalClientLicenses;
    public long? AllowedNumberOfAllocatedTotalClientLicenses
    {
      get { return _allowedNumberOfAllocatedTotalClientLicenses; }
      internal set
      {
        if (_allowedNumberOfAllocatedTotalClientLicenses != value)
        {
          _allowedNumberOfAllocatedTotalClientLicenses = value;
          FirePropertyChanged(nameof(AllowedNumberOfAllocatedTotalClientLicenses));
        }
      }
    }

    private long? _allowedNumberOfAllocatedFloatingClientLicenses;
    public long? AllowedNumberOfAllocatedFloatingClientLicenses
    {
      get { return _allowedNumberOfAllocatedFloatingClientLicenses; }
      internal set
      {
        if (_allowedNumberOfAllocatedFloatingClientLicenses != value)
        {
          _allowedNumberOfAllocatedFloatingClientLicenses = value;
          FirePropertyChanged(nameof(AllowedNumberOfAllocatedFloatingClientLicenses));
        }
      }
    }

    private long? _allowedNumberOfAllocatedNamedUserClientLicenses;
    public long? AllowedNumberOfAllocatedNamedUserClientLicenses
    {
      get { return _allowedNumberOfAllocatedNamedUserClientLicenses; }
      internal set
      {
        if (_allowedNumberOfAllocatedNamedUserClientLicenses != value)
        {
          _allowedNumberOfAllocatedNamedUserClientLicenses = value;
          FirePropertyChanged(nameof(AllowedNumberOfAllocatedNamedUserClientLicenses));
        }
      }
    }

    #endregion client license limits
    #region LicenseReport
    private LicenseReportViewModel _licenseReport;
    /// <summary>
    /// Any code can replace the report through this setter, and InitLicenseReport leaves a non-null
    /// one alone.
    /// </summary>
    public LicenseReportViewModel LicenseReport
    {
      get => _licenseReport;
      set
      {
        if (!ReferenceEquals(_licenseReport, value))
        {
          _licenseReport = value;
          FirePropertyChanged(nameof(LicenseReport));
        }
      }
    }
    #endregion LicenseReport
  }
}
