/*
 * Represents one organization user row with a single user calendar, the user's project-user rows
 * and extra child rows, plus an optional dictionary of extra values behind the string indexer.
 * CopyFromViewData takes an OrganizationUserDataViewData, obtains the calendar view model through
 * ViewModelFactory, refreshes the two collections and then replaces AdditionalValues. Both
 * GetChildren and GetTreeGridChildRows put the calendar first, then project users, then extra
 * rows.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  /// <product>OQT</product>
  [ViewModel(typeof(OrganizationUserDataViewData))]
  public class OrganizationUserDataViewModel : ViewModel
  {
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
    /// <summary>
    /// A single child rather than a collection; null when the view data has no calendar.
    /// </summary>
    private UserCalendarViewModel _userCalendar;
    private Dictionary<string, object> _additionalValues;
    private readonly ViewModelCollection<OrganizationUserProjectUserDataViewModel> _projectUsers = new ViewModelCollection<OrganizationUserProjectUserDataViewModel>();

    /// <product>OQT</product>
    public OrganizationUserDataViewModel()
    {
      this.ProjectUsers = new ReadOnlyObservableCollection<OrganizationUserProjectUserDataViewModel>(_projectUsers);
    }

    /// <product>OQT</product>
    public UserCalendarViewModel UserCalendar
    {
      get
      {
        return _userCalendar;
      }
      set
      {
        // Acts only on a new reference: the new calendar gets this as parent, while a null value
        // just clears the field and leaves the old calendar's parent untouched.
        if (_userCalendar != value)
        {
          _userCalendar = value;
          if (_userCalendar != null)
          {
            _userCalendar.SetParentViewModel(this);
          }
          FirePropertyChanged(nameof(UserCalendar));
        }
      }
    }

    /// <product>OQT</product>
    public Dictionary<string, object> AdditionalValues
    {
      get
      {
        return _additionalValues;
      }
      private set
      {
        // Reference check; Item[] lets bindings on the indexer re-read.
        if (_additionalValues != value)
        {
          _additionalValues = value;
          FirePropertyChanged(nameof(AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <product>OQT</product>
    public object this[string index]
    {
      get
      {

        // Null when no dictionary exists or the key is not in it.
        return _additionalValues?.ContainsKey(index) == true
          ? _additionalValues[index]
          : null;
      }
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
    {
      get
      {
        // Returns a new wrapper on each read over the same backing collection.
        return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
      }
    }

    /// <product>OQT</product>
    protected override List<ViewModel> GetChildren()
    {
      var retval = base.GetChildren();
      // Added even when _userCalendar is null, so the list then holds a null entry ahead of the
      // project users.
      retval.Add(_userCalendar);
      retval.AddRange(_projectUsers.Cast<ViewModel>());
      retval.AddRange(_additionalChildRows);
      return retval;
    }

    /// <product>OQT</product>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // UserCalendar is stored directly in the field, skipping the property setter, so no
      // UserCalendar change event is raised on this path; the parent link is still set after the
      // switch.
      switch(propertyName)
      {
        case "UserCalendar":
          _userCalendar = ((UserCalendarViewModel)childViewModel);
          break;
        case "ProjectUsers":
          _projectUsers.Add((OrganizationUserProjectUserDataViewModel)childViewModel);
          break;
        case "AdditionalChildRows":
          _additionalChildRows.Add(childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    /// <product>OQT</product>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var localData = (OrganizationUserDataViewData)viewData;
      // Null calendar data clears the property; otherwise the factory supplies a view model for
      // that data, and the setter makes this its parent and raises the change event when the
      // reference differs.
      this.UserCalendar = localData.UserCalendar != null ? ViewModelFactory.GetOrCreate<UserCalendarViewModel>(this, localData.UserCalendar) : null;
      _projectUsers.CopyFromViewDataCollection<OrganizationUserProjectUserDataViewData>(this, localData.ProjectUsers);
      _additionalChildRows.CopyFromViewDataCollection(this, localData.AdditionalChildRows);

      this.AdditionalValues = localData.AdditionalValues;
    }

    /// <product>OQT</product>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields only this row's own EntityId, when set.
      if(EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <product>OQT</product>
    public List<ViewModel> GetTreeGridChildRows()
    {
      // As in GetChildren, the first entry is the calendar field and is null when none is set; the
      // base class's children are left out.
      List<ViewModel> viewModels = new List<ViewModel>() { _userCalendar };
      viewModels.AddRange(_projectUsers);
      viewModels.AddRange(_additionalChildRows);
      return viewModels;
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<OrganizationUserProjectUserDataViewModel> ProjectUsers { get; private set; }

  }
}
