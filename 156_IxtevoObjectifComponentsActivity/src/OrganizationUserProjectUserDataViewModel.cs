/*
 * Represents one project-user row under an organization user: a project user calendar, extra child
 * rows, and the scalar fields ProjectKind, ProjectId and TimeStamp. CopyFromViewData copies the
 * scalars first, then the calendar, the extra rows and finally AdditionalValues from an
 * OrganizationUserProjectUserDataViewData. The string indexer serves both the extra-values
 * dictionary and the three scalars, so every scalar setter also raises Item[].
 * GetObservedEntityIds reports the project's id as well as this row's own.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  /// <product>OQT</product>
  [ViewModel(typeof(OrganizationUserProjectUserDataViewData))]
  public class OrganizationUserProjectUserDataViewModel : ViewModel
  {
    private Dictionary<string, object> _additionalValues;
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
    /// <summary>
    /// Null when the view data carries no calendar.
    /// </summary>
    private ProjectUserCalendarViewModel _projectUserCalendar;
    private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind _projectKind;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _projectId;
    private System.DateTime _timeStamp;
    /// <product>OQT</product>
    public OrganizationUserProjectUserDataViewModel()
    {
    }

    /// <product>OQT</product>
    public ProjectUserCalendarViewModel ProjectUserCalendar
    {
      get
      {
        return _projectUserCalendar;
      }
      set
      {
        // A new calendar gets this as parent; setting null only clears the field.
        if (_projectUserCalendar != value)
        {
          _projectUserCalendar = value;
          if (_projectUserCalendar != null)
          {
            _projectUserCalendar.SetParentViewModel(this);
          }
          FirePropertyChanged(nameof(ProjectUserCalendar));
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
        if (_additionalValues != value)
        {
          _additionalValues = value;
          FirePropertyChanged(nameof(AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <product>OQT</product>
    public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind ProjectKind
    {
      get
      {
        return _projectKind;
      }
      internal set
      {
        // Item[] is raised as well because the indexer returns ProjectKind for that key.
        if (_projectKind != value)
        {
          _projectKind = value;
          FirePropertyChanged(nameof(ProjectKind));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <product>OQT</product>
    public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId
    {
      get
      {
        return _projectId;
      }
      internal set
      {
        // Always stores the new id and always raises Item[], but raises ProjectId only when the
        // entity differs ignoring version: e.g. replacing an id with the same entity at a newer
        // version raises only Item[], going from null to an id raises both, and null to null
        // raises only Item[].
        var oldValue = _projectId;
        _projectId = value;
        if ((oldValue == null && _projectId != null) ||
            (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
        {
          FirePropertyChanged(nameof(ProjectId));
        }
        FirePropertyChanged("Item[]");
      }
    }

    /// <product>OQT</product>
    public System.DateTime TimeStamp
    {
      get
      {
        return _timeStamp;
      }
      internal set
      {
        // Value comparison on DateTime, so an equal timestamp raises nothing.
        if (_timeStamp != value)
        {
          _timeStamp = value;
          FirePropertyChanged(nameof(TimeStamp));
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <product>OQT</product>
    public object this[string index]
    {
      get
      {

        // Dictionary entries win: if AdditionalValues has a "ProjectKind" key, its value is
        // returned instead of the property. Otherwise the three scalar names map to their
        // properties, with ProjectKind and TimeStamp boxed, and any other key gives null.
        return _additionalValues?.ContainsKey(index) == true
          ? _additionalValues[index]
          : index == "ProjectKind"
            ? ProjectKind
            : index == "ProjectId"
              ? ProjectId
          : index == "TimeStamp"
            ? TimeStamp
          : null;
      }
    }

    /// <product>OQT</product>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
    {
      get
      {
        return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
      }
    }

    /// <product>OQT</product>
    protected override List<ViewModel> GetChildren()
    {
      var retval = base.GetChildren();
      // Added even when null, so the list can hold a null entry right after the base class's
      // children.
      retval.Add(_projectUserCalendar);
      retval.AddRange(_additionalChildRows);
      return retval;
    }

    /// <product>OQT</product>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // ProjectUserCalendar is written to the field directly, bypassing the setter and its change
      // event; the parent link is set after the switch.
      switch(propertyName)
      {
        case "ProjectUserCalendar":
          _projectUserCalendar = ((ProjectUserCalendarViewModel)childViewModel);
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
      var localData = (OrganizationUserProjectUserDataViewData)viewData;
      // Scalars go through their setters, so each one that changes raises its own event and
      // Item[].
      this.ProjectKind = localData.ProjectKind;
      this.ProjectId = localData.ProjectId;
      this.TimeStamp = localData.TimeStamp;
      // Null calendar data clears the property; otherwise the factory result is set through the
      // setter, which parents it to this.
      this.ProjectUserCalendar = localData.ProjectUserCalendar != null ? ViewModelFactory.GetOrCreate<ProjectUserCalendarViewModel>(this, localData.ProjectUserCalendar) : null;
      _additionalChildRows.CopyFromViewDataCollection(this, localData.AdditionalChildRows);

      this.AdditionalValues = localData.AdditionalValues;
    }

    /// <product>OQT</product>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields zero, one or two ids: this row's own EntityId and then ProjectId, each only when
      // not null.
      if(EntityId != null)
      {
        yield return EntityId;
      }
      if(ProjectId != null)
      {
        yield return ProjectId;
      }
    }

    /// <product>OQT</product>
    public List<ViewModel> GetTreeGridChildRows()
    {
      // Calendar first, possibly null, then extra rows; the base class's children are not
      // included.
      List<ViewModel> viewModels = new List<ViewModel>() { _projectUserCalendar };
      viewModels.AddRange(_additionalChildRows);
      return viewModels;
    }

  }
}
