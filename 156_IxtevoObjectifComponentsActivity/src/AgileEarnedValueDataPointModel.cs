/*
 * Represents one dated point of an agile earned value series: completed and planned story
 * workload, planned, earned and actual values, performance indexes and completion estimates. Every
 * setter is internal and notifies only when the value differs, so CopyFromViewData is the path
 * that fills the model. After copying, it marks points dated after today as future placeholders.
 * The Adjusted properties then hide actual and earned values for those points by returning null.
 * The model never writes back to view data, and it reports only its own entity identifier as
 * observed.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System;
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  [ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AgileEarnedValueDataPointData))]
  public class AgileEarnedValueDataPointModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
  {
    #region Properties

    private global::System.DateTime _date;
    private double _storiesCompletedWorkload;
    private double _storiesPlannedWorkload;
    private double _plannedValue;
    private double _earnedValue;
    private double _scheduledPerformanceIndex;
    private double _estimatedCompletion;
    private double _estimateAtComplete;
    private double _costPerformanceIndex;
    private double _actualValue;
    
    /// <summary>
    /// A fixed reference value of 1, the level at which a schedule or cost performance index shows
    /// work exactly on plan.
    /// </summary>
    public int OptimalPerformanceIndex {
      get {
        return 1;
      }
    }
    
    /// <summary>
    /// Gets or sets the plannedValue.
    /// </summary>
    public double PlannedValue
    {
      get
      {
        return _plannedValue;
      }
      internal set
      {
        // Doubles compare by value here. A NaN never equals itself, so assigning NaN notifies
        // every time.
        if (_plannedValue != value)
        {
          var oldValue = _plannedValue;
          _plannedValue = value;
          FirePropertyChanged(nameof(this.PlannedValue));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the earnedValue.
    /// </summary>
    public double EarnedValue
    {
      get
      {
        return _earnedValue;
      }
      internal set
      {
        if (_earnedValue != value)
        {
          var oldValue = _earnedValue;
          _earnedValue = value;
          FirePropertyChanged(nameof(this.EarnedValue));
        }
      }
    }

    /// <summary>
    /// Gets or sets the scheduledPerformanceIndex.
    /// </summary>
    public double ScheduledPerformanceIndex
    {
      get
      {
        return _scheduledPerformanceIndex;
      }
      internal set
      {
        if (_scheduledPerformanceIndex != value)
        {
          var oldValue = _scheduledPerformanceIndex;
          _scheduledPerformanceIndex = value;
          FirePropertyChanged(nameof(this.ScheduledPerformanceIndex));
        }
      }
    }

    /// <summary>
    /// Gets or sets the date.
    /// </summary>
    public global::System.DateTime Date
    {
      get
      {
        return _date;
      }
      internal set
      {
        if (_date != value)
        {
          var oldValue = _date;
          _date = value;
          FirePropertyChanged(nameof(this.Date));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the estimatedCompletion.
    /// </summary>
    public double EstimatedCompletion
    {
      get
      {
        return _estimatedCompletion;
      }
      internal set
      {
        if (_estimatedCompletion != value)
        {
          var oldValue = _estimatedCompletion;
          _estimatedCompletion = value;
          FirePropertyChanged(nameof(this.EstimatedCompletion));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the estimateAtComplete.
    /// </summary>
    public double EstimateAtComplete
    {
      get
      {
        return _estimateAtComplete;
      }
      internal set
      {
        if (_estimateAtComplete != value)
        {
          var oldValue = _estimateAtComplete;
          _estimateAtComplete = value;
          FirePropertyChanged(nameof(this.EstimateAtComplete));
        }
      }
    }
    
    /// <summary>
    /// Returns null for a future placeholder and the stored ActualValue otherwise. The nullable
    /// result lets the stored value stay intact while consumers see no value.
    /// </summary>
    public double? AdjustedActualValue {
      get {
        if (this.IsFutureDataPlaceHolder) {
          return null;
        }
        return this.ActualValue;
      }
    }
    
    /// <summary>
    /// Mirrors AdjustedActualValue, but for EarnedValue.
    /// </summary>
    public double? AdjustedEarnedValue {
      get {
        if (this.IsFutureDataPlaceHolder) {
          return null;
        }
        return this.EarnedValue;
      }
    }
    
    /// <summary>
    /// Set only inside CopyFromViewData and raises no notification of its own, so the Adjusted
    /// properties are refreshed explicitly there.
    /// </summary>
    public bool IsFutureDataPlaceHolder { get; private set; }

    /// <summary>
    /// Gets or sets the storiesCompletedWorkload.
    /// </summary>
    public double StoriesCompletedWorkload
    {
      get
      {
        return _storiesCompletedWorkload;
      }
      internal set
      {
        if (_storiesCompletedWorkload != value)
        {
          _storiesCompletedWorkload = value;
          FirePropertyChanged(nameof(this.StoriesCompletedWorkload));
        }
      }
    }

    /// <summary>
    /// Gets or sets the storiesPlannedWorkload.
    /// </summary>
    public double StoriesPlannedWorkload
    {
      get
      {
        return _storiesPlannedWorkload;
      }
      internal set
      {
        if (_storiesPlannedWorkload != value)
        {
          _storiesPlannedWorkload = value;
          FirePropertyChanged(nameof(this.StoriesPlannedWorkload));
        }
      }
    }

    /// <summary>
    /// Gets or sets the costPerformanceIndex.
    /// </summary>
    public double CostPerformanceIndex
    {
      get
      {
        return _costPerformanceIndex;
      }
      internal set
      {
        if (_costPerformanceIndex != value)
        {
          _costPerformanceIndex = value;
          FirePropertyChanged(nameof(this.CostPerformanceIndex));
        }
      }
    }

    /// <summary>
    /// Gets or sets the actualValue.
    /// </summary>
    public double ActualValue
    {
      get
      {
        return _actualValue;
      }
      internal set
      {
        if (_actualValue != value)
        {
          _actualValue = value;
          FirePropertyChanged(nameof(this.ActualValue));
        }
      }
    }
    
    #endregion
    #region CopyFromViewData

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      // The cast throws InvalidCastException if any other kind of view data is passed, so this
      // model must receive the type named in its class attribute.
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AgileEarnedValueDataPointData)(viewData);
      // Date is copied first because the placeholder test below reads it. The remaining values go
      // through their setters and notify one by one.
      this.Date = data.Date;
      this.StoriesCompletedWorkload = data.StoriesCompletedWorkload;
      this.StoriesPlannedWorkload = data.StoriesPlannedWorkload;
      this.ActualValue = data.ActualValue;
      this.PlannedValue = data.PlannedValue;
      this.EarnedValue = data.EarnedValue;
      this.ScheduledPerformanceIndex = data.ScheduledPerformanceIndex;
      this.EstimatedCompletion = data.EstimatedCompletion;
      this.EstimateAtComplete = data.EstimateAtComplete;
      this.CostPerformanceIndex = data.CostPerformanceIndex;
      // Compares calendar days only, against the local current date. With today being the 10th, a
      // point dated the 11th at 00:00 is a placeholder, while one dated the 10th at 23:59 is not.
      this.IsFutureDataPlaceHolder = this.Date.Date > DateTime.Today;
      // The Adjusted values are computed, so their notifications are raised here. Raising them
      // after the flag is final means listeners read the finished placeholder decision.
      this.FirePropertyChanged(nameof(this.AdjustedActualValue));
      this.FirePropertyChanged(nameof(this.AdjustedEarnedValue));
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      // Only the model's own identifier is observed; a data point refers to no other entity.
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
    }
    #endregion
  }
}
