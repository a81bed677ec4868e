/*
 * Keeps a query id and two activity revision ids for a plan difference view, and moves them
 * between the view model and its view data in both directions. Every property set stores the
 * value, re-runs validation for all three ids and raises a change notification only when the id
 * has changed, ignoring version. The ids that are not null, together with the base EntityId, are
 * reported as observed entity ids.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

/// <summary>
/// Query Plan Difference View Info Model.
/// </summary>
[ViewModel(typeof(QueryProjectPlanDifferenceViewInfoData))]
[IsRefreshContextData]
public class QueryProjectPlanDifferenceViewInfoModel : ValidatingViewModel
{
    private EntityId _queryId;
    private EntityId _baselineActivityRevisionId;
    private EntityId _currentActivityRevisionId;

    /// <summary>
    /// Gets or sets the query id.
    /// </summary>
    public EntityId QueryId
    {
        get
        {
            return _queryId;
        }
        set
        {
            // The old value is kept so that the change test below can compare against it after the
            // field has been replaced.
            var oldValue = _queryId;
            _queryId = value;
            // Validation runs on every assignment, even when the id is unchanged, and it runs
            // before any change notification is raised.
            Validate();
            // Going from null to non-null always notifies, and null to null never does. A non-null
            // old id notifies only if EqualsIgnoreVersion reports a difference, so an id that
            // differs only in version replaces the field without notifying.
            if (oldValue == null && _queryId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_queryId))
            {
                FirePropertyChanged("QueryId");
            }
        }
    }

    /// <summary>
    /// Gets or sets the baseline activity revision id.
    /// </summary>
    public EntityId BaselineActivityRevisionId
    {
        get
        {
            return _baselineActivityRevisionId;
        }
        set
        {
            var oldValue = _baselineActivityRevisionId;
            _baselineActivityRevisionId = value;
            Validate();
            if (oldValue == null && _baselineActivityRevisionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_baselineActivityRevisionId))
            {
                FirePropertyChanged("BaselineActivityRevisionId");
            }
        }
    }

    /// <summary>
    /// Gets or sets the current activity revision id.
    /// </summary>
    public EntityId CurrentActivityRevisionId
    {
        get
        {
            return _currentActivityRevisionId;
        }
        set
        {
            var oldValue = _currentActivityRevisionId;
            _currentActivityRevisionId = value;
            Validate();
            if (oldValue == null && _currentActivityRevisionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentActivityRevisionId))
            {
                FirePropertyChanged("CurrentActivityRevisionId");
            }
        }
    }

    /// <summary>
    /// Validate.
    /// </summary>
    protected override void Validate()
    {
        ValidateQueryId();
        ValidateBaselineActivityRevisionId();
        ValidateCurrentActivityRevisionId();
    }

    /// <summary>
    /// Validate query id.
    /// </summary>
    private void ValidateQueryId()
    {
        // The message stays null, so every validation passes null as the error for this property.
        var errorMessage = default(string);
        SetValidationError("QueryId", errorMessage);
    }

    /// <summary>
    /// Validate baseline activity revision id.
    /// </summary>
    private void ValidateBaselineActivityRevisionId()
    {
        var errorMessage = default(string);
        SetValidationError("BaselineActivityRevisionId", errorMessage);
    }

    /// <summary>
    /// Validate current activity revision id.
    /// </summary>
    private void ValidateCurrentActivityRevisionId()
    {
        var errorMessage = default(string);
        SetValidationError("CurrentActivityRevisionId", errorMessage);
    }

    /// <summary>
    /// Copy from viewdata.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other ViewData type.
        var data = (QueryProjectPlanDifferenceViewInfoData)viewData;
        // Assigning through the properties rather than the fields means each of these three lines
        // re-runs Validate and may raise its own change notification.
        QueryId = data.QueryId;
        BaselineActivityRevisionId = data.BaselineActivityRevisionId;
        CurrentActivityRevisionId = data.CurrentActivityRevisionId;
    }

    /// <summary>
    /// Copy to viewdata.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (QueryProjectPlanDifferenceViewInfoData)viewData;
        // The current field values are written directly, and nothing is validated or notified
        // here.
        data.QueryId = QueryId;
        data.BaselineActivityRevisionId = BaselineActivityRevisionId;
        data.CurrentActivityRevisionId = CurrentActivityRevisionId;
    }

    /// <summary>
    /// Gets the observed entity ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        // Ids are yielded lazily in this order, with nulls skipped and duplicates kept. For
        // example, with only QueryId and CurrentActivityRevisionId set and EntityId null, the
        // sequence is those two ids.
        if (EntityId != null)
        {
            yield return EntityId;
        }
        if (QueryId != null)
        {
            yield return QueryId;
        }
        if (BaselineActivityRevisionId != null)
        {
            yield return BaselineActivityRevisionId;
        }
        if (CurrentActivityRevisionId != null)
        {
            yield return CurrentActivityRevisionId;
        }
    }
}
