/*
 * Holds the organization resource rows of an activity view as a tree: users, resource pools,
 * project calendars, user calendars and extra child rows, each kept in its own private collection.
 * CopyFromViewData fills all five collections from an OrganizationResourceDataViewData and then
 * swaps in its AdditionalValues dictionary, which the string indexer reads. AddChild routes a
 * child to a collection by property name and makes this object its parent. GetChildren and
 * GetTreeGridChildRows flatten the collections in one fixed order: users, resource pools, project
 * calendars, user calendars, then additional rows.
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
  [ViewModel(typeof(OrganizationResourceDataViewData))]
  public class OrganizationResourceDataViewModel : ViewModel
  {
    /// <summary>
    /// Extra named values taken from the view data; when null, the indexer returns null for every
    /// key.
    /// </summary>
    private Dictionary<string, object> _additionalValues;
    private readonly ViewModelCollection<OrganizationUserDataViewModel> _users = new ViewModelCollection<OrganizationUserDataViewModel>();
    private readonly ViewModelCollection<OrganizationResourcePoolDataViewModel> _resourcePools = new ViewModelCollection<OrganizationResourcePoolDataViewModel>();
    private readonly ViewModelCollection<ProjectCalendarViewModel> _projectCalendars = new ViewModelCollection<ProjectCalendarViewModel>();
    private readonly ViewModelCollection<UserCalendarViewModel> _userCalendars = new ViewModelCollection<UserCalendarViewModel>();
    /// <summary>
    /// Holds child rows of any ViewModel type; unlike the other collections it gets no wrapper in
    /// the constructor, see AdditionalChildRows.
    /// </summary>
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

    /// <product>OQT</product>
    public OrganizationResourceDataViewModel()
    {
      // Each wrapper is built once over its backing collection, so bindings see later adds and
      // removes while outside code cannot change the list.
      this.Users = new ReadOnlyObservableCollection<OrganizationUserDataViewModel>(_users);
      this.ResourcePools = new ReadOnlyObservableCollection<OrganizationResourcePoolDataViewModel>(_resourcePools);
      this.ProjectCalendars = new ReadOnlyObservableCollection<ProjectCalendarViewModel>(_projectCalendars);
      this.UserCalendars = new ReadOnlyObservableCollection<UserCalendarViewModel>(_userCalendars);
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<OrganizationUserDataViewModel> Users { get; private set; }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<OrganizationResourcePoolDataViewModel> ResourcePools { get; private set; }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<ProjectCalendarViewModel> ProjectCalendars { get; private set; }

    /// <product>OQT</product>
    public ProjectCalendarViewModel CreateItemInProjectCalendars(bool localInitialization)
    {
      ProjectCalendarViewModel retval;
      // With localInitialization the calendar is built here and initialised with this object's
      // EntityId and this as parent; otherwise ViewModelService builds it from this parent. Either
      // way it is appended to the collection and returned.
      if (localInitialization)
      {
        retval = new ProjectCalendarViewModel();
        retval.InitNew(this.EntityId, this);
      }
      else
      {
        retval = ViewModelService.InitViewModel<ProjectCalendarViewModel>(this);
      }
      // Uses the Add overload that also takes this object, unlike the single-argument Add used in
      // AddChild.
      _projectCalendars.Add(this, retval);
      return retval;
    }

    /// <product>OQT</product>
    public void RemoveItemFromProjectCalendars(ProjectCalendarViewModel item)
    {
      _projectCalendars.Remove(item);
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<UserCalendarViewModel> UserCalendars { get; private set; }

    /// <product>OQT</product>
    public Dictionary<string, object> AdditionalValues
    {
      get
      {
        return _additionalValues;
      }
      private set
      {
        // Compares references, so assigning the same dictionary again raises no events, while a
        // different dictionary with equal contents still does; Item[] is raised so bindings on the
        // indexer re-read their values.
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

        // Returns null when no dictionary is set or the key is missing; e.g. with AdditionalValues
        // holding "Cost" = 5, this["Cost"] gives 5 and this["Name"] gives null, without throwing.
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
        // Builds a new wrapper on every read over the same backing collection, so two reads give
        // different wrapper objects that show the same rows.
        return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
      }
    }

    /// <product>OQT</product>
    protected override List<ViewModel> GetChildren()
    {
      // Starts from the base class's children, then appends each collection in the same order
      // GetTreeGridChildRows uses.
      var retval = base.GetChildren();
      retval.AddRange(_users.Cast<ViewModel>());
      retval.AddRange(_resourcePools.Cast<ViewModel>());
      retval.AddRange(_projectCalendars.Cast<ViewModel>());
      retval.AddRange(_userCalendars.Cast<ViewModel>());
      retval.AddRange(_additionalChildRows);
      return retval;
    }

    /// <product>OQT</product>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The property name picks the target collection; a child of the wrong type for its name
      // throws InvalidCastException at the cast, and any other name goes to the base class.
      switch(propertyName)
      {
        case "Users":
          _users.Add((OrganizationUserDataViewModel)childViewModel);
          break;
        case "ResourcePools":
          _resourcePools.Add((OrganizationResourcePoolDataViewModel)childViewModel);
          break;
        case "ProjectCalendars":
          _projectCalendars.Add((ProjectCalendarViewModel)childViewModel);
          break;
        case "UserCalendars":
          _userCalendars.Add((UserCalendarViewModel)childViewModel);
          break;
        case "AdditionalChildRows":
          _additionalChildRows.Add(childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      // Runs after every branch, the base-class one included, so each added child points back to
      // this view model.
      childViewModel.SetParentViewModel(this);
    }

    /// <product>OQT</product>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Throws InvalidCastException if given any other ViewData type.
      var localData = (OrganizationResourceDataViewData)viewData;
      _users.CopyFromViewDataCollection<OrganizationUserDataViewData>(this, localData.Users);
      _resourcePools.CopyFromViewDataCollection<OrganizationResourcePoolDataViewData>(this, localData.ResourcePools);
      _projectCalendars.CopyFromViewDataCollection<ProjectCalendarViewData>(this, localData.ProjectCalendars);
      _userCalendars.CopyFromViewDataCollection<UserCalendarViewData>(this, localData.UserCalendars);
      _additionalChildRows.CopyFromViewDataCollection(this, localData.AdditionalChildRows);

      // Set after the child collections, so its change events fire only once all five collections
      // have been copied.
      this.AdditionalValues = localData.AdditionalValues;
    }

    /// <product>OQT</product>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields this object's EntityId alone, or an empty sequence when it is null.
      if(EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <product>OQT</product>
    public List<ViewModel> GetTreeGridChildRows()
    {
      // Same order as GetChildren, but starts empty and so leaves out the base class's children.
      List<ViewModel> viewModels = new List<ViewModel>();
      viewModels.AddRange(_users);
      viewModels.AddRange(_resourcePools);
      viewModels.AddRange(_projectCalendars);
      viewModels.AddRange(_userCalendars);
      viewModels.AddRange(_additionalChildRows);
      return viewModels;
    }

  }
}
