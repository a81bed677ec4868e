/*
 * Carries one point of the workload chart: a report date, a report start date, total planned and
 * total available time, and their parts by users, groups, resource requests and planned work. The
 * chart view model reads TotalAvailableWorkingTime and TotalPlannedWorkingTime to size its value
 * axis. Every setter follows one pattern: skip equal values, run Validate, then notify that
 * property's name. CopyFromViewData and CopyToViewData move all ten values to and from
 * ProjectResourceWorkloadDataPointViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  [ViewModel(typeof(ProjectResourceWorkloadDataPointViewData))]
  public class ProjectResourceWorkloadDataPointViewModel : ValidatingViewModel
  {
    public ProjectResourceWorkloadDataPointViewModel() : base()
    {
    }

    #region GeneratedSource

    /// <summary>
    /// Point date; defaults to DateTime.MinValue until loaded.
    /// </summary>
    public DateTime ReportDateTime
    {
      get
      {
        return _reportDateTime;
      }
      set
      {
        if (_reportDateTime != value)
        {
          #pragma warning disable 0219
          var oldValue = _reportDateTime;
          #pragma warning restore 0219
          _reportDateTime = value;
          Validate();
          FirePropertyChanged(nameof(ReportDateTime));
        }
      }
    }

    /// <summary>
    /// One of the two values the chart compares per point to find its axis maximum.
    /// </summary>
    public double TotalPlannedWorkingTime
    {
      get
      {
        return _totalPlannedWorkingTime;
      }
      set
      {
        // The != test on doubles is true for NaN against NaN, so assigning NaN again still
        // revalidates and notifies each time.
        if (_totalPlannedWorkingTime != value)
        {
          #pragma warning disable 0219
          var oldValue = _totalPlannedWorkingTime;
          #pragma warning restore 0219
          _totalPlannedWorkingTime = value;
          Validate();
          FirePropertyChanged(nameof(TotalPlannedWorkingTime));
        }
      }
    }

    /// <summary>
    /// Planned time attributed to users; nothing here ties it to TotalPlannedWorkingTime.
    /// </summary>
    public double PlannedWorkingTimeUsers
    {
      get
      {
        return _plannedWorkingTimeUsers;
      }
      set
      {
        if (_plannedWorkingTimeUsers != value)
        {
          #pragma warning disable 0219
          var oldValue = _plannedWorkingTimeUsers;
          #pragma warning restore 0219
          _plannedWorkingTimeUsers = value;
          Validate();
          FirePropertyChanged(nameof(PlannedWorkingTimeUsers));
        }
      }
    }

    /// <summary>
    /// Planned time attributed to groups; stored and copied like the other parts.
    /// </summary>
    public double PlannedWorkingTimeGroups
    {
      get
      {
        return _plannedWorkingTimeGroups;
      }
      set
      {
        if (_plannedWorkingTimeGroups != value)
        {
          #pragma warning disable 0219
          var oldValue = _plannedWorkingTimeGroups;
          #pragma warning restore 0219
          _plannedWorkingTimeGroups = value;
          Validate();
          FirePropertyChanged(nameof(PlannedWorkingTimeGroups));
        }
      }
    }

    /// <summary>
    /// Planned time attributed to resource requests.
    /// </summary>
    public double PlannedWorkingTimeResourceRequests
    {
      get
      {
        return _plannedWorkingTimeResourceRequests;
      }
      set
      {
        if (_plannedWorkingTimeResourceRequests != value)
        {
          #pragma warning disable 0219
          var oldValue = _plannedWorkingTimeResourceRequests;
          #pragma warning restore 0219
          _plannedWorkingTimeResourceRequests = value;
          Validate();
          FirePropertyChanged(nameof(PlannedWorkingTimeResourceRequests));
        }
      }
    }

    /// <summary>
    /// Planned time attributed to planned work, the last of the planned parts copied to and from
    /// view data.
    /// </summary>
    public double PlannedWorkingTimePlannedWork
    {
      get
      {
        return _plannedWorkingTimePlannedWork;
      }
      set
      {
        if (_plannedWorkingTimePlannedWork != value)
        {
          #pragma warning disable 0219
          var oldValue = _plannedWorkingTimePlannedWork;
          #pragma warning restore 0219
          _plannedWorkingTimePlannedWork = value;
          Validate();
          FirePropertyChanged(nameof(PlannedWorkingTimePlannedWork));
        }
      }
    }

    /// <summary>
    /// The second value the chart compares; whichever of it and TotalPlannedWorkingTime is larger
    /// counts toward the axis maximum.
    /// </summary>
    public double TotalAvailableWorkingTime
    {
      get
      {
        return _totalAvailableWorkingTime;
      }
      set
      {
        if (_totalAvailableWorkingTime != value)
        {
          #pragma warning disable 0219
          var oldValue = _totalAvailableWorkingTime;
          #pragma warning restore 0219
          _totalAvailableWorkingTime = value;
          Validate();
          FirePropertyChanged(nameof(TotalAvailableWorkingTime));
        }
      }
    }

    /// <summary>
    /// Available time attributed to users; no sum is checked against the total.
    /// </summary>
    public double AvailableWorkingTimeUsers
    {
      get
      {
        return _availableWorkingTimeUsers;
      }
      set
      {
        if (_availableWorkingTimeUsers != value)
        {
          #pragma warning disable 0219
          var oldValue = _availableWorkingTimeUsers;
          #pragma warning restore 0219
          _availableWorkingTimeUsers = value;
          Validate();
          FirePropertyChanged(nameof(AvailableWorkingTimeUsers));
        }
      }
    }

    /// <summary>
    /// Available time attributed to resource requests; there is no available counterpart for groups
    /// or planned work.
    /// </summary>
    public double AvailableWorkingTimeResourceRequests
    {
      get
      {
        return _availableWorkingTimeResourceRequests;
      }
      set
      {
        if (_availableWorkingTimeResourceRequests != value)
        {
          #pragma warning disable 0219
          var oldValue = _availableWorkingTimeResourceRequests;
          #pragma warning restore 0219
          _availableWorkingTimeResourceRequests = value;
          Validate();
          FirePropertyChanged(nameof(AvailableWorkingTimeResourceRequests));
        }
      }
    }

    /// <summary>
    /// Numbers start at 0 and dates at DateTime.MinValue, which is what a new item shows before any
    /// view data is loaded.
    /// </summary>
    DateTime _reportDateTime = DateTime.MinValue;
    double _totalPlannedWorkingTime = 0;
    double _plannedWorkingTimeUsers = 0;
    double _plannedWorkingTimeGroups = 0;
    double _plannedWorkingTimeResourceRequests = 0;
    double _plannedWorkingTimePlannedWork = 0;
    double _totalAvailableWorkingTime = 0;
    double _availableWorkingTimeUsers = 0;
    double _availableWorkingTimeResourceRequests = 0;

    /// <summary>
    /// Calls ten validators, one per property, with ReportStartDateTime last; each passes a null
    /// error text.
    /// </summary>
    protected override void Validate()
    {
      ValidateReportDateTime();
      ValidateTotalPlannedWorkingTime();
      ValidatePlannedWorkingTimeUsers();
      ValidatePlannedWorkingTimeGroups();
      ValidatePlannedWorkingTimeResourceRequests();
      ValidatePlannedWorkingTimePlannedWork();
      ValidateTotalAvailableWorkingTime();
      ValidateAvailableWorkingTimeUsers();
      ValidateAvailableWorkingTimeResourceRequests();
      ValidateReportStartDateTime();
    }

    private void ValidateReportDateTime()
    {
      string errorText = default(string);

      SetValidationError(nameof(ReportDateTime), errorText);
    }

    private void ValidateTotalPlannedWorkingTime()
    {
      string errorText = default(string);

      SetValidationError(nameof(TotalPlannedWorkingTime), errorText);
    }

    private void ValidatePlannedWorkingTimeUsers()
    {
      string errorText = default(string);

      SetValidationError(nameof(PlannedWorkingTimeUsers), errorText);
    }

    private void ValidatePlannedWorkingTimeGroups()
    {
      string errorText = default(string);

      SetValidationError(nameof(PlannedWorkingTimeGroups), errorText);
    }

    private void ValidatePlannedWorkingTimeResourceRequests()
    {
      string errorText = default(string);

      SetValidationError(nameof(PlannedWorkingTimeResourceRequests), errorText);
    }

    private void ValidatePlannedWorkingTimePlannedWork()
    {
      string errorText = default(string);

      SetValidationError(nameof(PlannedWorkingTimePlannedWork), errorText);
    }

    private void ValidateTotalAvailableWorkingTime()
    {
      string errorText = default(string);

      SetValidationError(nameof(TotalAvailableWorkingTime), errorText);
    }

    private void ValidateAvailableWorkingTimeUsers()
    {
      string errorText = default(string);

      SetValidationError(nameof(AvailableWorkingTimeUsers), errorText);
    }

    private void ValidateAvailableWorkingTimeResourceRequests()
    {
      string errorText = default(string);

      SetValidationError(nameof(AvailableWorkingTimeResourceRequests), errorText);
    }

    /// <summary>
    /// Each assignment goes through its setter, so loading a point whose ten values all differ runs
    /// the full Validate ten times.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ProjectResourceWorkloadDataPointViewData source = (ProjectResourceWorkloadDataPointViewData)viewData;

      ReportDateTime = source.ReportDateTime;
      TotalPlannedWorkingTime = source.TotalPlannedWorkingTime;
      PlannedWorkingTimeUsers = source.PlannedWorkingTimeUsers;
      PlannedWorkingTimeGroups = source.PlannedWorkingTimeGroups;
      PlannedWorkingTimeResourceRequests = source.PlannedWorkingTimeResourceRequests;
      PlannedWorkingTimePlannedWork = source.PlannedWorkingTimePlannedWork;
      TotalAvailableWorkingTime = source.TotalAvailableWorkingTime;
      AvailableWorkingTimeUsers = source.AvailableWorkingTimeUsers;
      AvailableWorkingTimeResourceRequests = source.AvailableWorkingTimeResourceRequests;
      ReportStartDateTime = source.ReportStartDateTime;

    }

    /// <summary>
    /// Copies the same ten values back in the same order, with no validation or notification.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ProjectResourceWorkloadDataPointViewData target = (ProjectResourceWorkloadDataPointViewData)viewData;

      target.ReportDateTime = ReportDateTime;
      target.TotalPlannedWorkingTime = TotalPlannedWorkingTime;
      target.PlannedWorkingTimeUsers = PlannedWorkingTimeUsers;
      target.PlannedWorkingTimeGroups = PlannedWorkingTimeGroups;
      target.PlannedWorkingTimeResourceRequests = PlannedWorkingTimeResourceRequests;
      target.PlannedWorkingTimePlannedWork = PlannedWorkingTimePlannedWork;
      target.TotalAvailableWorkingTime = TotalAvailableWorkingTime;
      target.AvailableWorkingTimeUsers = AvailableWorkingTimeUsers;
      target.AvailableWorkingTimeResourceRequests = AvailableWorkingTimeResourceRequests;
      target.ReportStartDateTime = ReportStartDateTime;
    }

    /// <summary>
    /// Yields the point's own EntityId when set, otherwise nothing.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    /// <summary>
    /// Start date of the point's report period, loaded and saved alongside ReportDateTime; no
    /// ordering between the two is checked.
    /// </summary>
    public DateTime ReportStartDateTime
    {
      get
      {
        return _reportStartDateTime;
      }
      set
      {
        if (_reportStartDateTime != value)
        {
          #pragma warning disable 0219
          var oldValue = _reportStartDateTime;
          #pragma warning restore 0219
          _reportStartDateTime = value;
          Validate();
          FirePropertyChanged(nameof(ReportStartDateTime));
        }
      }
    }

    /// <summary>
    /// Called last from Validate.
    /// </summary>
    private void ValidateReportStartDateTime()
    {
      string errorText = default(string);

      SetValidationError(nameof(ReportStartDateTime), errorText);
    }

    DateTime _reportStartDateTime = DateTime.MinValue;


    #endregion GeneratedSource
  }

}
