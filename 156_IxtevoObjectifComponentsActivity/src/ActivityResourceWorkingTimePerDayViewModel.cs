/*
 * Holds one resource's working-time figures for a single day (actual, planned, available and total
 * planned time, the working-day flag, and the resource and activity ids) and copies them in and
 * out of its view data with a symmetric pair of methods. Every setter except the one for
 * IsOutOfActivityStartEndInterval runs the full Validate pass before raising its change
 * notification, so each change re-sets the validation entries of all nine properties.
 * GetObservedEntityIds ties the instance to its own entity and to the linked resource and activity
 * entities.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

[ViewModel(typeof(ActivityResourceWorkingTimePerDayViewData))]

public class ActivityResourceWorkingTimePerDayViewModel : ValidatingViewModel
{
    public ActivityResourceWorkingTimePerDayViewModel()
    {
    }

    /// <summary>
    /// Not read or written by CopyFromViewData or CopyToViewData, and its setter skips Validate, so
    /// it lives only on this view model.
    /// </summary>
    bool _isOutOfActivityStartEndInterval;
    public bool IsOutOfActivityStartEndInterval
    {
        get => _isOutOfActivityStartEndInterval;
        set
        {
            if (_isOutOfActivityStartEndInterval != value)
            {
                _isOutOfActivityStartEndInterval = value;
                FirePropertyChanged("IsOutOfActivityStartEndInterval");
            }
        }
    }

    private DateTime _date;
    public DateTime Date
    {
        get => _date;
        // Validation runs before the notification, so bindings reacting to the change already see
        // the updated validation state.
        set
        {
            if (_date != value)
            {
                _date = value;
                Validate();
                FirePropertyChanged("Date");
            }
        }
    }

    private double _totalActualWorkingTime;
    public double TotalActualWorkingTime
    {
        get => _totalActualWorkingTime;
        set
        {
            // The double values are compared exactly, so any change in the smallest digit counts
            // as a change and triggers validation and notification.
            if (_totalActualWorkingTime != value)
            {
                _totalActualWorkingTime = value;
                Validate();
                FirePropertyChanged("TotalActualWorkingTime");
            }
        }
    }

    private double _plannedWorkingTime;
    public double PlannedWorkingTime
    {
        get => _plannedWorkingTime;
        set
        {
            if (_plannedWorkingTime != value)
            {
                _plannedWorkingTime = value;
                Validate();
                FirePropertyChanged("PlannedWorkingTime");
            }
        }
    }

    /// <summary>
    /// Runs all nine property checks in a fixed order on every call, whichever property changed.
    /// </summary>
    protected override void Validate()
    {
        ValidateDate();
        ValidateTotalActualWorkingTime();
        ValidatePlannedWorkingTime();
        ValidateActivityResourceId();
        ValidateActivityId();
        ValidateIsOutOfActivityStartEndInterval();
        ValidateIsWorkingDay();
        ValidateAvailableWorkingTime();
        ValidateTotalPlannedWorkingTime();
    }

    /// <summary>
    /// Sets the Date entry to no error, clearing any earlier message stored for that property.
    /// </summary>
    private void ValidateDate()
    {
        string error = null;
        SetValidationError("Date", error);
    }

    private void ValidateTotalActualWorkingTime()
    {
        string error = null;
        SetValidationError("TotalActualWorkingTime", error);
    }

    private void ValidatePlannedWorkingTime()
    {
        string error = null;
        SetValidationError("PlannedWorkingTime", error);
    }

    /// <summary>
    /// Assigns through the public setters, so each differing value triggers Validate and its own
    /// notification, up to eight validation passes per copy.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        ActivityResourceWorkingTimePerDayViewData activityresourceworkingtimeperdayViewData = (ActivityResourceWorkingTimePerDayViewData)viewData;
        Date = activityresourceworkingtimeperdayViewData.Date;
        TotalActualWorkingTime = activityresourceworkingtimeperdayViewData.TotalActualWorkingTime;
        PlannedWorkingTime = activityresourceworkingtimeperdayViewData.PlannedWorkingTime;
        ActivityResourceId = activityresourceworkingtimeperdayViewData.ActivityResourceId;
        ActivityId = activityresourceworkingtimeperdayViewData.ActivityId;
        IsWorkingDay = activityresourceworkingtimeperdayViewData.IsWorkingDay;
        AvailableWorkingTime = activityresourceworkingtimeperdayViewData.AvailableWorkingTime;
        TotalPlannedWorkingTime = activityresourceworkingtimeperdayViewData.TotalPlannedWorkingTime;
    }

    /// <summary>
    /// Mirrors CopyFromViewData field for field; IsOutOfActivityStartEndInterval is the one
    /// property not written back.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        ActivityResourceWorkingTimePerDayViewData activityresourceworkingtimeperdayViewData = (ActivityResourceWorkingTimePerDayViewData)viewData;
        activityresourceworkingtimeperdayViewData.Date = Date;
        activityresourceworkingtimeperdayViewData.TotalActualWorkingTime = TotalActualWorkingTime;
        activityresourceworkingtimeperdayViewData.PlannedWorkingTime = PlannedWorkingTime;
        activityresourceworkingtimeperdayViewData.ActivityResourceId = ActivityResourceId;
        activityresourceworkingtimeperdayViewData.ActivityId = ActivityId;
        activityresourceworkingtimeperdayViewData.IsWorkingDay = IsWorkingDay;
        activityresourceworkingtimeperdayViewData.AvailableWorkingTime = AvailableWorkingTime;
        activityresourceworkingtimeperdayViewData.TotalPlannedWorkingTime = TotalPlannedWorkingTime;
    }

    /// <summary>
    /// Null ids are skipped, so an instance without linked resource or activity observes only its
    /// own entity, if any.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (ActivityResourceId != null)
        {
            yield return ActivityResourceId;
        }

        if (ActivityId != null)
        {
            yield return ActivityId;
        }
    }

    private EntityId _activityResourceId;
    public EntityId ActivityResourceId
    {
        get => _activityResourceId;
        // The new id is always stored and validated, even when only its version differs, but a
        // notification follows only for a change that ignores versions, such as null to an id or
        // one id to a different one; null to null stays silent.
        set
        {
            EntityId old = _activityResourceId;
            _activityResourceId = value;
            Validate();
            if ((old == null && _activityResourceId != null)
                 || (old != null && !old.EqualsIgnoreVersion(_activityResourceId)))
                FirePropertyChanged("ActivityResourceId");
        }
    }


    /// <summary>
    /// Follows the same store, validate, then version-insensitive notify rule as
    /// ActivityResourceId.
    /// </summary>
    private EntityId _activityId;
    public EntityId ActivityId
    {
        get => _activityId;
        set
        {
            EntityId old = _activityId;
            _activityId = value;
            Validate();
            if ((old == null && _activityId != null)
                 || (old != null && !old.EqualsIgnoreVersion(_activityId)))
                FirePropertyChanged("ActivityId");
        }
    }

    private void ValidateActivityResourceId()
    {
        string error = null;
        SetValidationError("ActivityResourceId", error);
    }

    private void ValidateActivityId()
    {
        string error = null;
        SetValidationError("ActivityId", error);
    }

    /// <summary>
    /// A plain flag; a differing value triggers Validate and then the IsWorkingDay notification.
    /// </summary>
    private bool _isWorkingDay;
    public bool IsWorkingDay
    {
        get => _isWorkingDay;
        set
        {
            if (_isWorkingDay != value)
            {
                _isWorkingDay = value;
                Validate();
                FirePropertyChanged("IsWorkingDay");
            }
        }
    }

    private void ValidateIsOutOfActivityStartEndInterval()
    {
        string error = null;
        SetValidationError("IsOutOfActivityStartEndInterval", error);
    }

    private void ValidateIsWorkingDay()
    {
        string error = null;
        SetValidationError("IsWorkingDay", error);
    }

    /// <summary>
    /// Like the other time values, compared exactly and validated before notifying.
    /// </summary>
    private double _availableWorkingTime;
    public double AvailableWorkingTime
    {
        get => _availableWorkingTime;
        set
        {
            if (_availableWorkingTime != value)
            {
                _availableWorkingTime = value;
                Validate();
                FirePropertyChanged("AvailableWorkingTime");
            }
        }
    }

    /// <summary>
    /// Like the other time values, compared exactly and validated before notifying.
    /// </summary>
    private double _totalPlannedWorkingTime;
    public double TotalPlannedWorkingTime
    {
        get => _totalPlannedWorkingTime;
        set
        {
            if (_totalPlannedWorkingTime != value)
            {
                _totalPlannedWorkingTime = value;
                Validate();
                FirePropertyChanged("TotalPlannedWorkingTime");
            }
        }
    }

    /// <summary>
    /// Sets the AvailableWorkingTime entry to no error, clearing any earlier message stored for it.
    /// </summary>
    private void ValidateAvailableWorkingTime()
    {
        string error = null;
        SetValidationError("AvailableWorkingTime", error);
    }

    /// <summary>
    /// Sets the TotalPlannedWorkingTime entry to no error, clearing any earlier message stored for
    /// it.
    /// </summary>
    private void ValidateTotalPlannedWorkingTime()
    {
        string error = null;
        SetValidationError("TotalPlannedWorkingTime", error);
    }
}
