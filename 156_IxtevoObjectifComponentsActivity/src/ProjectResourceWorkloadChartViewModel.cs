/*
 * Backs a resource workload chart: scalar report settings, a child collection of data point view
 * models, a chart settings child, and a computed upper bound for the value axis. CopyFromViewData
 * loads everything from ProjectResourceWorkloadChartViewData, and CopyToViewData writes the same
 * fields back. Data points are held in a private ViewModelCollection and exposed only through a
 * read-only wrapper. Changes therefore go through CreateItemInResourceWorkloadDataPoints,
 * RemoveItemFromResourceWorkloadDataPoints, AddChild, or the copy from view data. A second
 * settings instance, CurrentChartSettings, is built from the first non-null ChartSettings the
 * model loads. GetSettings exposes it through ISettingsView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  [ViewModel(typeof(ProjectResourceWorkloadChartViewData))]
  public class ProjectResourceWorkloadChartViewModel : ValidatingViewModel, ISettingsView
  {
    public ProjectResourceWorkloadChartViewModel() : base()
    {
      // The field initializer has already run, so the wrapper gets a live view of the private
      // collection, and its adds and removes show through to bindings.
      ResourceWorkloadDataPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectResourceWorkloadDataPointViewModel>(_resourceWorkloadDataPoints);
    }

    #region GeneratedSource

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // Unlike the indexed view models, these setters notify only their own property name.
        if (_name != value)
        {
          #pragma warning disable 0219
          var oldValue = _name;
          #pragma warning restore 0219
          _name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    public TimeUnit WorkingTimeUnit
    {
      get
      {
        return _workingTimeUnit;
      }
      set
      {
        if (_workingTimeUnit != value)
        {
          #pragma warning disable 0219
          var oldValue = _workingTimeUnit;
          #pragma warning restore 0219
          _workingTimeUnit = value;
          Validate();
          FirePropertyChanged(nameof(WorkingTimeUnit));
        }
      }
    }

    public long DataPointInterval
    {
      get
      {
        return _dataPointInterval;
      }
      set
      {
        if (_dataPointInterval != value)
        {
          #pragma warning disable 0219
          var oldValue = _dataPointInterval;
          #pragma warning restore 0219
          _dataPointInterval = value;
          Validate();
          FirePropertyChanged(nameof(DataPointInterval));
        }
      }
    }

    public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectResourceWorkloadDataPointViewModel> ResourceWorkloadDataPoints { get; private set; }

    /// <summary>
    /// With localInitialization true, the item is built here and initialized with this model's
    /// EntityId and this model as owner. Otherwise ViewModelService creates it. In both cases the
    /// item is appended before it is returned.
    /// </summary>
    public ProjectResourceWorkloadDataPointViewModel CreateItemInResourceWorkloadDataPoints(bool localInitialization)
    {
      ProjectResourceWorkloadDataPointViewModel item;

      if (localInitialization)
      {
        item = new ProjectResourceWorkloadDataPointViewModel();
        item.InitNew(EntityId, this);
      }
      else
      {

        item = ViewModelService.InitViewModel<ProjectResourceWorkloadDataPointViewModel>(this);

      }

      _resourceWorkloadDataPoints.Add(this, item);
      
      return item;
    }

    public void RemoveItemFromResourceWorkloadDataPoints(ProjectResourceWorkloadDataPointViewModel item)
    {
      // Removes the item from the private collection, which the read-only wrapper reflects.
      _resourceWorkloadDataPoints.Remove(item);
    }

    private readonly ViewModelCollection<ProjectResourceWorkloadDataPointViewModel> _resourceWorkloadDataPoints = new ViewModelCollection<ProjectResourceWorkloadDataPointViewModel>();

    /// <summary>
    /// The settings child is appended after the data points whatever _chartSettings holds at that
    /// moment.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var result = base.GetChildren();

      result.AddRange(_resourceWorkloadDataPoints);
      result.Add(_chartSettings);

      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Children are routed by the property name they belong to; a ChartSettings child replaces
      // the field directly, without the ChartSettings setter's Validate or notification.
      if (propertyName == nameof(ResourceWorkloadDataPoints))
      {
        _resourceWorkloadDataPoints.Add((ProjectResourceWorkloadDataPointViewModel)childViewModel);
      }
      else if (propertyName == nameof(ChartSettings))
      {
        _chartSettings = (ProjectResourceWorkloadChartInstanceSettingsViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // Runs for every branch, including ones handled by the base class, so every child added here
      // points back to this model.
      childViewModel.SetParentViewModel(this);
    }

    string _name;
    TimeUnit _workingTimeUnit;
    long _dataPointInterval;

    /// <summary>
    /// Scalars are set first through their setters, each change triggering Validate. The collection
    /// is copied next, then ChartSettings is fetched or created from the view data, or set to null.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ProjectResourceWorkloadChartViewData source = (ProjectResourceWorkloadChartViewData)viewData;

      Name = source.Name;
      WorkingTimeUnit = source.WorkingTimeUnit;
      DataPointInterval = source.DataPointInterval;
      ReportMinDate = source.ReportMinDate;
      ReportMaxDate = source.ReportMaxDate;
      StereoTypeHierarchy = source.StereoTypeHierarchy;

      _resourceWorkloadDataPoints.CopyFromViewDataCollection<ProjectResourceWorkloadDataPointViewData>(this, source.ResourceWorkloadDataPoints);

      ChartSettings = source.ChartSettings != null ?
        ViewModelFactory.GetOrCreate<ProjectResourceWorkloadChartInstanceSettingsViewModel>(this, source.ChartSettings) :
        null;

      // The axis bounds are computed from the data points and have no setters, so they are
      // notified by hand once the collection has been reloaded.
      FirePropertyChanged(nameof(MinChartAxisValueForTotalAndPlannedWorkTime));
      FirePropertyChanged(nameof(MaxChartAxisValueForTotalAndPlannedWorkTime));
      FirePropertyChanged(nameof(ResourceWorkloadDataPoints));

      // CurrentChartSettings is built once, with no parent, from the first non-null ChartSettings.
      // Later loads copy into that same instance only when the entity id differs, so bindings keep
      // one object. A null ChartSettings leaves it unchanged.
      if (source.ChartSettings != null)
      {
        if (_currentChartSettings == null)
        {
          _currentChartSettings = ViewModelFactory.CreateViewModel<ProjectResourceWorkloadChartInstanceSettingsViewModel>(null, source.ChartSettings);

          FirePropertyChanged(nameof(CurrentChartSettings));
        }
        else
        {
          if (_currentChartSettings.EntityId != source.ChartSettings.EntityId)
          {
            _currentChartSettings.InternalCopyFromViewData(source.ChartSettings);
          }
        }
      }
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Mirrors CopyFromViewData for the stored fields; CurrentChartSettings is not written back.
      ProjectResourceWorkloadChartViewData target = (ProjectResourceWorkloadChartViewData)viewData;

      target.Name = Name;
      target.WorkingTimeUnit = WorkingTimeUnit;
      target.DataPointInterval = DataPointInterval;
      target.ReportMinDate = ReportMinDate;
      target.ReportMaxDate = ReportMaxDate;
      target.StereoTypeHierarchy = StereoTypeHierarchy;

      target.ResourceWorkloadDataPoints = _resourceWorkloadDataPoints.GetViewDataCollection<ProjectResourceWorkloadDataPointViewData>();

      target.ChartSettings = ChartSettings == null ? null : ChartSettings.GetViewData<ProjectResourceWorkloadChartInstanceSettingsViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }


    #endregion GeneratedSource

    #region Custom members

    /// <summary>
    /// Returns 0 when there are no points. Otherwise it takes, over all points, the larger of
    /// available and planned time, and rounds it up on a power-of-ten grid.
    /// </summary>
    public double MaxChartAxisValueForTotalAndPlannedWorkTime
    {
      get
      {
        if (ResourceWorkloadDataPoints.Count() == 0)
          return 0;

        // Example: a largest value of 347 gives diff 347 and exponent 100, so the bound is
        // ceiling(3.47) * 100 = 400. A largest value of 7 gives exponent 1 and stays 7.
        return GetChartAxisMinMaxValue
        (
          0,
          ResourceWorkloadDataPoints.Max((ProjectResourceWorkloadDataPointViewModel dp) =>
          Math.Max(dp.TotalAvailableWorkingTime, dp.TotalPlannedWorkingTime)),
          false
        );
      }
    }

    /// <summary>
    /// Always 0, matching the 0 passed as the minimum to GetChartAxisMinMaxValue.
    /// </summary>
    public double MinChartAxisValueForTotalAndPlannedWorkTime
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Rounds to a multiple of the largest power of ten not above the range. It floors the minimum
    /// when getMinAxisValue is true and ceils the maximum otherwise.
    /// </summary>
    private double GetChartAxisMinMaxValue(double minDataPointValue, double maxDataPointValue, bool getMinAxisValue)
    {
      double diff = maxDataPointValue - minDataPointValue;
      // A zero range uses 10 to avoid Log10(0). Zero values then give 0: ceiling(0 / 10) * 10 = 0.
      // A negative range makes Log10 return NaN, and the result is NaN.
      double exponent = diff == 0 ? 10 : Math.Pow(10, Math.Floor(Math.Log10(diff)));

      return getMinAxisValue ? Math.Floor(minDataPointValue / exponent) * exponent : Math.Ceiling(maxDataPointValue / exponent) * exponent;
    }

    /// <summary>
    /// Runs every property validator in turn, each passing a null error text.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateWorkingTimeUnit();
      ValidateDataPointInterval();
      ValidateResourceWorkloadDataPoints();
      ValidateReportMinDate();
      ValidateReportMaxDate();
      ValidateChartSettings();
      ValidateStereoTypeHierarchy();
    }

    private void ValidateName()
    {
      string errorText = default(string);

      SetValidationError(nameof(Name), errorText);
    }

    private void ValidateWorkingTimeUnit()
    {
      string errorText = default(string);

      SetValidationError(nameof(WorkingTimeUnit), errorText);
    }

    private void ValidateDataPointInterval()
    {
      string errorText = default(string);

      SetValidationError(nameof(DataPointInterval), errorText);
    }

    public DateTime ReportMinDate
    {
      get
      {
        return _reportMinDate;
      }
      set
      {
        if (_reportMinDate != value)
        {
          #pragma warning disable 0219
          var oldValue = _reportMinDate;
          #pragma warning restore 0219
          _reportMinDate = value;
          Validate();
          FirePropertyChanged(nameof(ReportMinDate));
        }
      }
    }

    public DateTime ReportMaxDate
    {
      get
      {
        return _reportMaxDate;
      }
      set
      {
        if (_reportMaxDate != value)
        {
          #pragma warning disable 0219
          var oldValue = _reportMaxDate;
          #pragma warning restore 0219
          _reportMaxDate = value;
          Validate();
          FirePropertyChanged(nameof(ReportMaxDate));
        }
      }
    }

    private void ValidateReportMinDate()
    {
      string errorText = default(string);

      SetValidationError(nameof(ReportMinDate), errorText);
    }

    private void ValidateReportMaxDate()
    {
      string errorText = default(string);

      SetValidationError(nameof(ReportMaxDate), errorText);
    }
    DateTime _reportMinDate;
    DateTime _reportMaxDate;
    ProjectResourceWorkloadChartInstanceSettingsViewModel _chartSettings = null;

    public ProjectResourceWorkloadChartInstanceSettingsViewModel ChartSettings
    {
      get
      {
        return _chartSettings;
      }
      set
      {
        // Sets this model as parent of a non-null new value before validating and notifying.
        if (_chartSettings != value)
        {
          _chartSettings = value;
          if (_chartSettings != null) 
          { 
            _chartSettings.SetParentViewModel(this); 
          }
          Validate();
          FirePropertyChanged(nameof(ChartSettings));
        }
      }
    }

    private void ValidateChartSettings()
    {
      string errorText = default(string);

      SetValidationError(nameof(ChartSettings), errorText);
    }

    /// <summary>
    /// Set only inside CopyFromViewData; no public setter exists.
    /// </summary>
    private ProjectResourceWorkloadChartInstanceSettingsViewModel _currentChartSettings = null;

    public ProjectResourceWorkloadChartInstanceSettingsViewModel CurrentChartSettings
    {
      get
      {
        return _currentChartSettings;
      }
    }

    /// <summary>
    /// Yields CurrentChartSettings when it exists, so callers get either no settings or that one
    /// instance.
    /// </summary>
    public IEnumerable<ViewModel> GetSettings()
    {
      if (CurrentChartSettings != null)
      {
        yield return CurrentChartSettings;
      }
    }

    private void ValidateResourceWorkloadDataPoints()
    {
      string errorText = default(string);
      SetValidationError(nameof(ResourceWorkloadDataPoints), errorText);
    }
    string _stereoTypeHierarchy;

    /// <summary>
    /// A plain string passed through the copy methods; changes revalidate and notify like the other
    /// scalars.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      set
      {
        if (_stereoTypeHierarchy != value)
        {
          #pragma warning disable 0219
          var oldValue = _stereoTypeHierarchy;
          #pragma warning restore 0219
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }

    private void ValidateStereoTypeHierarchy()
    {
      string errorText = default(string);

      SetValidationError(nameof(StereoTypeHierarchy), errorText);
    }


    #endregion Custom members
  }

}
