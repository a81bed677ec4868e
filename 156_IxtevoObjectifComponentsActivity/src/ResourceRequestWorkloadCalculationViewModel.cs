/*
 * Describes a resource request's workload, meaning a work time over an optional date range, with
 * one ResourceActivityCalculationViewModel child per activity resource. It is filled from a
 * ResourceRequestWorkloadCalculationViewData by CopyFromViewData. Setters raise notices only on
 * change, and the string indexer checks AdditionalValues before the fixed names. The tree-grid
 * list holds the activity resources and then the additional rows, so both kinds appear as grid
 * children.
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
  /// CopyFromViewData casts to the linked view data type, so any other ViewData throws
  /// InvalidCastException.
  /// </summary>
  [ViewModel(typeof(ResourceRequestWorkloadCalculationViewData))]
  public class ResourceRequestWorkloadCalculationViewModel : ViewModel
  {
    #region Layout info
    #endregion

    #region Normal bindable properties
    #region DateFrom
    private DateTime? _dateFrom;

    public DateTime? DateFrom
    {
      get { return _dateFrom; }
      internal set
      {
        // Nullable comparison counts null to a date, a date to null, and two different dates as
        // changes; null to null is not a change.
        if (_dateFrom != value)
        {
          _dateFrom = value;
          FirePropertyChanged(nameof(DateFrom));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region DateTo
    private DateTime? _dateTo;

    public DateTime? DateTo
    {
      get { return _dateTo; }
      internal set
      {
        if (_dateTo != value)
        {
          _dateTo = value;
          FirePropertyChanged(nameof(DateTo));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region WorkTime
    private long _workTime;

    public long WorkTime
    {
      get { return _workTime; }
      internal set
      {
        if (_workTime != value)
        {
          _workTime = value;
          FirePropertyChanged(nameof(WorkTime));
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #endregion

    #region ViewModel collections
    #region ActivityResources
    private readonly ViewModelCollection<ResourceActivityCalculationViewModel> _activityResources =
      new ViewModelCollection<ResourceActivityCalculationViewModel>();

    public ReadOnlyObservableCollection<ResourceActivityCalculationViewModel> ActivityResources { get; private set; }
    #endregion
    #endregion

    #region Dynamic ViewModel-data
    #region AdditionalValues
    /// <summary>
    /// The setter compares by reference, so changing the contents of the same dictionary raises no
    /// notice.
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
    public ResourceRequestWorkloadCalculationViewModel()
    {
      // One wrapper is created over the backing collection and reflects every later change to it.
      ActivityResources = new ReadOnlyObservableCollection<ResourceActivityCalculationViewModel>(_activityResources);
    }

    public object this[string index]
    {
      get
      {
        // Prioritize finding property name in additional values.
        if (_additionalValues != null && _additionalValues.ContainsKey(index)) return _additionalValues[index];

        // Only WorkTime, DateFrom and DateTo are known here. An unset DateFrom or DateTo returns
        // null, the same result as an unknown name.
        switch (index)
        {
          case nameof(WorkTime):
            return WorkTime;
          case nameof(DateFrom):
            return DateFrom;
          case nameof(DateTo):
            return DateTo;
        }

        return null;
      }
    }

    #region App properties
    private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

    /// <summary>
    /// Every read returns a new wrapper over the same backing collection.
    /// </summary>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
      => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
    #endregion

    /// <summary>
    /// Returns a new list: activity resources first, then additional rows.
    /// </summary>
    public List<ViewModel> GetTreeGridChildRows()
    {
      var result = new List<ViewModel>();
      result.AddRange(_activityResources.Cast<ViewModel>());
      result.AddRange(_additionalChildRows.Cast<ViewModel>());
      return result;
    }

    #region ViewModel logic
    protected override List<ViewModel> GetChildren()
    {
      var list = base.GetChildren();
      list.AddRange(_activityResources.Cast<ViewModel>());
      list.AddRange(_additionalChildRows.Cast<ViewModel>());
      return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof(ActivityResources))
      {
        // The cast throws if a child under this name is not a
        // ResourceActivityCalculationViewModel.
        _activityResources.Add((ResourceActivityCalculationViewModel) childViewModel);
      }
      else if (propertyName == nameof(AdditionalChildRows))
      {
        _additionalChildRows.Add(childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // Every added child gets this view model as its parent, whichever collection took it.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Scalars are copied first and AdditionalValues last, so a new dictionary's "Item[]" notice
      // comes after the scalar ones.
      var data = (ResourceRequestWorkloadCalculationViewData) viewData;
      WorkTime = data.WorkTime;
      DateFrom = data.DateFrom;
      DateTo = data.DateTo;
      _activityResources.CopyFromViewDataCollection(this, data.ActivityResources);
      _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
      AdditionalValues = data.AdditionalValues;
    }

    /// <summary>
    /// Yields only this view model's EntityId, or nothing when it is null; the child activity
    /// resources report their own ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }
    #endregion
    #endregion
  }
}
