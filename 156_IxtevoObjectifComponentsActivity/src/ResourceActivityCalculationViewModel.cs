/*
 * Holds one resource's planned working-time figures, activity dates and activity status for
 * binding, and fills them from a ResourceActivityCalculationViewData in CopyFromViewData. A string
 * indexer lets bindings read any of these values by name, or read extra values supplied in
 * AdditionalValues. Children belong to two collections, the working-time recordings and the
 * additional rows. AddChild or CopyFromViewData fills them. GetChildren reports both collections,
 * but the tree-grid list exposes only the additional rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  /// <summary>
  /// The attribute links this class to its view data type; CopyFromViewData casts to exactly that
  /// type, so any other ViewData throws InvalidCastException.
  /// </summary>
  [ViewModel(typeof(ResourceActivityCalculationViewData))]
  public class ResourceActivityCalculationViewModel : ViewModel
  {
    #region Layout info
    #endregion

    #region Normal bindable properties
    #region PlannedWorkingTime
    private long _plannedWorkingTime;

    public long PlannedWorkingTime
    {
      get { return _plannedWorkingTime; }
      // An equal value raises nothing. A changed value raises both the property name and "Item[]",
      // so a binding through this["PlannedWorkingTime"] re-reads the new value as well.
      internal set
      {
        if (_plannedWorkingTime != value)
        {
          _plannedWorkingTime = value;
          FirePropertyChanged(nameof(PlannedWorkingTime));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region TotalPlannedWorkingTime
    private long _totalPlannedWorkingTime;

    public long TotalPlannedWorkingTime
    {
      get { return _totalPlannedWorkingTime; }
      internal set
      {
        if (_totalPlannedWorkingTime != value)
        {
          _totalPlannedWorkingTime = value;
          FirePropertyChanged(nameof(TotalPlannedWorkingTime));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region PlannedWorkingTimeOnFirstDay
    private long _plannedWorkingTimeOnFirstDay;

    public long PlannedWorkingTimeOnFirstDay
    {
      get { return _plannedWorkingTimeOnFirstDay; }
      internal set
      {
        if (_plannedWorkingTimeOnFirstDay != value)
        {
          _plannedWorkingTimeOnFirstDay = value;
          FirePropertyChanged(nameof(PlannedWorkingTimeOnFirstDay));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region PlannedWorkingTimeOnLastDay
    private long _plannedWorkingTimeOnLastDay;

    public long PlannedWorkingTimeOnLastDay
    {
      get { return _plannedWorkingTimeOnLastDay; }
      internal set
      {
        if (_plannedWorkingTimeOnLastDay != value)
        {
          _plannedWorkingTimeOnLastDay = value;
          FirePropertyChanged(nameof(PlannedWorkingTimeOnLastDay));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region ActivityIsStarted
    private bool _activityIsStarted;

    public bool ActivityIsStarted
    {
      get { return _activityIsStarted; }
      internal set
      {
        if (_activityIsStarted != value)
        {
          _activityIsStarted = value;
          FirePropertyChanged(nameof(ActivityIsStarted));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region ActivityIsFinished
    private bool _activityIsFinished;

    public bool ActivityIsFinished
    {
      get { return _activityIsFinished; }
      internal set
      {
        if (_activityIsFinished != value)
        {
          _activityIsFinished = value;
          FirePropertyChanged(nameof(ActivityIsFinished));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region ActivityStartDate
    private DateTime _activityStartDate;

    public DateTime ActivityStartDate
    {
      get { return _activityStartDate; }
      internal set
      {
        if (_activityStartDate != value)
        {
          _activityStartDate = value;
          FirePropertyChanged(nameof(ActivityStartDate));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region ActivityEndDate
    private DateTime _activityEndDate;

    public DateTime ActivityEndDate
    {
      get { return _activityEndDate; }
      internal set
      {
        if (_activityEndDate != value)
        {
          _activityEndDate = value;
          FirePropertyChanged(nameof(ActivityEndDate));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region ActivityId
    private EntityId _activityId;

    public EntityId ActivityId
    {
      get { return _activityId; }
      // Unlike the other setters, this one raises "Item[]" on every assignment, even an unchanged
      // one. It raises ActivityId only when the old id was null and the new one is not, or when
      // EqualsIgnoreVersion reports a difference. Two ids that differ only in version still
      // replace the field without an ActivityId notice.
      internal set
      {
        var oldValue = _activityId;
        _activityId = value;
        if ((oldValue == null && _activityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityId))) FirePropertyChanged(nameof(ActivityId));
        FirePropertyChanged("Item[]");
      }
    }
    #endregion

    #endregion

    #region ViewModel collections
    #region ActivityResourceWorkingTimes
    /// <summary>
    /// The backing list is private and mutable; the view sees it only through the read-only wrapper
    /// created in the constructor.
    /// </summary>
    private readonly ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel> _activityResourceWorkingTimes =
      new ViewModelCollection<ActivityResourceWorkingTimeRecordingViewModel>();

    public ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel> ActivityResourceWorkingTimes { get; private set; }
    #endregion
    #endregion

    #region Dynamic ViewModel-data
    #region AdditionalValues
    /// <summary>
    /// The setter compares by reference. Assigning the same dictionary instance with changed
    /// contents therefore raises no notice; only a different instance refreshes bindings.
    /// </summary>
    private Dictionary<string, object> _additionalValues;

    public Dictionary<string, object> AdditionalValues
    {
      get { return _additionalValues; }
      private set
      {
        if (!ReferenceEquals(_additionalValues, value))
        {
          _additionalValues = value;
          FirePropertyChanged(nameof(AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion
    #endregion

    #region Custom implementation
    public ResourceActivityCalculationViewModel()
    {
      // The wrapper is built once over the backing collection, so later Add calls and copies show
      // up through this same object.
      ActivityResourceWorkingTimes = new ReadOnlyObservableCollection<ActivityResourceWorkingTimeRecordingViewModel>(_activityResourceWorkingTimes);
    }

    public object this[string index]
    {
      get
      {
        // Prioritize finding property name in additional values.
        if (_additionalValues != null && _additionalValues.ContainsKey(index)) return _additionalValues[index];

        // Names match case-sensitively against the fixed properties, and values come back boxed;
        // for example, this["ActivityIsStarted"] returns a boxed bool.
        switch (index)
        {
          case nameof(PlannedWorkingTime):
            return PlannedWorkingTime;
          case nameof(TotalPlannedWorkingTime):
            return TotalPlannedWorkingTime;
          case nameof(PlannedWorkingTimeOnFirstDay):
            return PlannedWorkingTimeOnFirstDay;
          case nameof(PlannedWorkingTimeOnLastDay):
            return PlannedWorkingTimeOnLastDay;
          case nameof(ActivityIsStarted):
            return ActivityIsStarted;
          case nameof(ActivityIsFinished):
            return ActivityIsFinished;
          case nameof(ActivityStartDate):
            return ActivityStartDate;
          case nameof(ActivityEndDate):
            return ActivityEndDate;
          case nameof(ActivityId):
            return ActivityId;
        }

        // Unknown names give null. A null index throws from ContainsKey when AdditionalValues is
        // set; otherwise it matches no case and also returns null.
        return null;
      }
    }

    #region App properties
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

    /// <summary>
    /// Each read builds a new wrapper, so two reads give different objects over the same backing
    /// collection, unlike ActivityResourceWorkingTimes.
    /// </summary>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
      => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
    #endregion

    /// <summary>
    /// Returns a fresh list holding only the additional rows; working-time recordings are left out
    /// here although GetChildren includes them.
    /// </summary>
    public List<ViewModel> GetTreeGridChildRows()
    {
      var result = new List<ViewModel>();
      result.AddRange(_additionalChildRows.Cast<ViewModel>());
      return result;
    }

    #region ViewModel logic
    protected override List<ViewModel> GetChildren()
    {
      // The order is base children first, then working-time recordings, then additional rows.
      var list = base.GetChildren();
      list.AddRange(_activityResourceWorkingTimes.Cast<ViewModel>());
      list.AddRange(_additionalChildRows.Cast<ViewModel>());
      return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof(ActivityResourceWorkingTimes))
      {
        // The cast throws if a child registered under this name is not an
        // ActivityResourceWorkingTimeRecordingViewModel.
        _activityResourceWorkingTimes.Add((ActivityResourceWorkingTimeRecordingViewModel) childViewModel);
      }
      else if (propertyName == nameof(AdditionalChildRows))
      {
        _additionalChildRows.Add(childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // The parent is set for every child, including those handled by the base class.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Scalars are copied first and AdditionalValues last. If a new dictionary arrives, its own
      // "Item[]" notice follows the earlier ones, so indexer bindings end on the new extra values.
      var data = (ResourceActivityCalculationViewData) viewData;
      PlannedWorkingTime = data.PlannedWorkingTime;
      TotalPlannedWorkingTime = data.TotalPlannedWorkingTime;
      PlannedWorkingTimeOnFirstDay = data.PlannedWorkingTimeOnFirstDay;
      PlannedWorkingTimeOnLastDay = data.PlannedWorkingTimeOnLastDay;
      ActivityIsStarted = data.ActivityIsStarted;
      ActivityIsFinished = data.ActivityIsFinished;
      ActivityStartDate = data.ActivityStartDate;
      ActivityEndDate = data.ActivityEndDate;
      ActivityId = data.ActivityId;
      _activityResourceWorkingTimes.CopyFromViewDataCollection(this, data.ActivityResourceWorkingTimes);
      _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
      AdditionalValues = data.AdditionalValues;
    }

    /// <summary>
    /// Yields this view model's EntityId, then ActivityId, skipping each one that is null; if both
    /// are null the sequence is empty.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ActivityId != null)
        yield return ActivityId;
    }
    #endregion
    #endregion
  }
}
