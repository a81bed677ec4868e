/*
 * Holds the editable state of one resource request in a project dialog and keeps it in step with a
 * ProjectDialogResourceRequestViewData. Each writable setter stores its value, reruns Validate
 * over every field, then raises PropertyChanged, so validation errors are already current when
 * listeners hear of the change. CopyFromViewData fills the model through those same setters, and
 * CopyToViewData writes the values back, turning DateTime.MinValue dates into null. Init seeds a
 * new request with its pool and a creation timestamp. The only cross-field rule is that DateFrom
 * must lie strictly before DateTo when both are set.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

//-----------------------------------------------------------------------------------------------------------
[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(ProjectDialogResourceRequestViewData))]
public class ProjectDialogResourceRequestViewModel : ValidatingViewModel
{
    #region fields

    /// <summary>
    /// CreationDate is kept as text; Init fills it from the local clock using the invariant
    /// culture, so its format does not follow the user's culture.
    /// </summary>
    private string _creationDate;

    private long _workTime;

    private string _resourcePoolName;

    private EntityId _resourcePoolId;

    private long _confirmedWorkingTime;

    private long _probability;

    #endregion

    #region Public

    public string CreationDate
    {
        get { return _creationDate; }
        set
        {
            // The equality guard skips validation and notification when the same string is
            // assigned again, so rebinding an unchanged value raises no event.
            if (_creationDate != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _creationDate;
                _creationDate = value;
                Validate();
                FirePropertyChanged(nameof(CreationDate));
            }
        }
    }

    /// <summary>
    /// DateFrom and DateTo are nullable so either end of the interval can be unset; the interval
    /// check applies only once both are set.
    /// </summary>
    private DateTime? _dateFrom;
    public DateTime? DateFrom
    {
        get { return _dateFrom; }
        set
        {
            if (_dateFrom != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _dateFrom;
                _dateFrom = value;
                // Validate runs before the event because DateFrom also decides the DateTo error; a
                // listener reading the errors of either field sees the new interval already
                // judged.
                Validate();
                FirePropertyChanged(nameof(DateFrom));
            }
        }
    }

    private DateTime? _dateTo;
    public DateTime? DateTo
    {
        get { return _dateTo; }
        set
        {
            if (_dateTo != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _dateTo;
                _dateTo = value;
                Validate();
                FirePropertyChanged(nameof(DateTo));
            }
        }
    }

    public long WorkTime
    {
        get { return _workTime; }
        set
        {
            if (_workTime != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _workTime;
                _workTime = value;
                Validate();
                FirePropertyChanged(nameof(WorkTime));
            }
        }
    }

    public string ResourcePoolName
    {
        get { return _resourcePoolName; }
        internal set
        {
            if (_resourcePoolName != value)
            {
                _resourcePoolName = value;
                FirePropertyChanged(nameof(ResourcePoolName));
            }
        }
    }

    public EntityId ResourcePoolId
    {
        get { return _resourcePoolId; }
        // Unlike the other setters, this always stores the id and always revalidates, but raises
        // PropertyChanged only when the identity changes: null to an id, or an id that differs by
        // more than its version. Assigning the same entity with a newer version updates the field
        // silently, and null to null raises nothing.
        set
        {
            var oldValue = _resourcePoolId;
            _resourcePoolId = value;
            Validate();
            if (oldValue == null && _resourcePoolId != null ||
                oldValue != null && !oldValue.EqualsIgnoreVersion(_resourcePoolId))
            {
                FirePropertyChanged(nameof(ResourcePoolId));
            }
        }
    }

    private void ValidateCreationDate()
    {
        string? validationMessage = null;

        SetValidationError(nameof(CreationDate), validationMessage);
    }
    /// <summary>
    /// Example: DateFrom and DateTo both at 10:00 on the same day give from &gt;= to, so the
    /// localized interval message is set; moving DateTo to 10:01 clears it. An unset end never
    /// yields an error.
    /// </summary>
    private void ValidateDateFrom()
    {
        string? validationMessage = null;
        if (_dateFrom != null && _dateTo != null && _dateFrom.Value >= _dateTo.Value)
        {
            validationMessage = LocalizationService.Localize("ResourceRequest_InvalidRequestInterval");
        }

        SetValidationError(nameof(DateFrom), validationMessage);
    }

    /// <summary>
    /// Uses the same comparison as ValidateDateFrom, so both fields carry or clear the same message
    /// together and the error shows on whichever field is being edited.
    /// </summary>
    private void ValidateDateTo()
    {
        string? validationMessage = null;

        if (_dateFrom != null && _dateTo != null && _dateFrom.Value >= _dateTo.Value)
        {
            validationMessage = LocalizationService.Localize("ResourceRequest_InvalidRequestInterval");
        }

        SetValidationError(nameof(DateTo), validationMessage);
    }
    private void ValidateWorkTime()
    {
        string? validationMessage = null;

        SetValidationError(nameof(WorkTime), validationMessage);
    }

    private void ValidateResourcePoolName()
    {
        string? validationMessage = null;

        SetValidationError(nameof(ResourcePoolName), validationMessage);
    }

    private void ValidateResourcePoolId()
    {
        string? validationMessage = null;

        SetValidationError(nameof(ResourcePoolId), validationMessage);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Each validator calls SetValidationError for its own property with either a message or null,
    /// so a full pass both sets new errors and clears stale ones across all eight fields.
    /// </summary>
    protected override void Validate()
    {
        ValidateCreationDate();
        ValidateDateFrom();
        ValidateDateTo();
        ValidateWorkTime();
        ValidateResourcePoolName();
        ValidateResourcePoolId();
        ValidateConfirmedWorkingTime();
        ValidateProbability();
    }

    /// <summary>
    /// Assigning through the setters raises events and revalidates once per changed field. DateFrom
    /// is applied before DateTo, so the pass after DateFrom may judge it against the previous
    /// DateTo; a changed DateTo reruns Validate on both new values, and an unchanged DateTo was
    /// already its final value.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var specificViewData = (ProjectDialogResourceRequestViewData)viewData;
        CreationDate = specificViewData.CreationDate;
        WorkTime = specificViewData.WorkTime;
        ResourcePoolName = specificViewData.ResourcePoolName;
        ResourcePoolId = specificViewData.ResourcePoolId;

        DateFrom = specificViewData.DateFrom;
        DateTo = specificViewData.DateTo;
        ConfirmedWorkingTime = specificViewData.ConfirmedWorkingTime;
        Probability = specificViewData.Probability;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException if a ViewData of another type is passed.
        var specificViewData = (ProjectDialogResourceRequestViewData)viewData;
        specificViewData.CreationDate = CreationDate;
        specificViewData.WorkTime = WorkTime;
        specificViewData.ResourcePoolId = ResourcePoolId;

        specificViewData.DateFrom = DateFrom;
        specificViewData.DateTo = DateTo;
        specificViewData.ConfirmedWorkingTime = ConfirmedWorkingTime;
        specificViewData.Probability = Probability;

        // A DateTime.MinValue date, the default of DateTime, is written out as null so the view
        // data carries no date instead of that default.
        if (specificViewData.DateFrom == DateTime.MinValue)
        {
            specificViewData.DateFrom = null;
        }
        if (specificViewData.DateTo == DateTime.MinValue)
        {
            specificViewData.DateTo = null;
        }
    }

    /// <summary>
    /// Yields the request's own id, then its resource pool id, skipping either when null, so zero
    /// to two ids are observed.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }

        if (ResourcePoolId != null)
        {
            yield return ResourcePoolId;
        }
    }

    #endregion

    #region Service methods

    /// <summary>
    /// ResourcePoolId is set first and revalidates; ResourcePoolName does not validate.
    /// CreationDate uses local DateTime.Now formatted with the invariant culture, giving a
    /// month/day/year and 24-hour time string whatever the user's locale.
    /// </summary>
    internal void Init(EntityId resourcePoolId, string resourcePoolName)
    {
        ResourcePoolId = resourcePoolId;
        ResourcePoolName = resourcePoolName;
        CreationDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
    }

    #endregion

    public long ConfirmedWorkingTime
    {
        get { return _confirmedWorkingTime; }
        set
        {
            if (_confirmedWorkingTime != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _confirmedWorkingTime;
                _confirmedWorkingTime = value;
                Validate();
                FirePropertyChanged(nameof(ConfirmedWorkingTime));
            }
        }
    }

    public long Probability
    {
        get { return _probability; }
        set
        {
            if (_probability != value)
            {
                // ReSharper disable once UnusedVariable
                var oldValue = _probability;
                _probability = value;
                Validate();
                FirePropertyChanged(nameof(Probability));
            }
        }
    }

    private void ValidateConfirmedWorkingTime()
    {
        string? validationMessage = null;

        SetValidationError(nameof(ConfirmedWorkingTime), validationMessage);
    }

    private void ValidateProbability()
    {
        string? validationMessage = null;

        SetValidationError(nameof(Probability), validationMessage);
    }

    /// <summary>
    /// Calls PropagateDialogValidation before reporting base.IsValid, so every read of IsValid runs
    /// that call; SelfAndChildrenAreValid reads base.IsValid without it.
    /// </summary>
    public override bool IsValid
    {
        get
        {
            PropagateDialogValidation();
            return base.IsValid;
        }
    }
    public bool SelfAndChildrenAreValid
    {
        get
        {
            return base.IsValid;
        }
    }
}
