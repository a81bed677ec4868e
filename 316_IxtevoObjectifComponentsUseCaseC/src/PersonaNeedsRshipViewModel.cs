/*
 * Presents one persona-needs relationship record as a bindable, validating view model.
 * CopyFromViewData fills the properties from a PersonaNeedsRshipViewData, and CopyToViewData
 * writes the requirement name and the three ids back. Most setters store the value, rerun Validate
 * over every property and then raise a change notification; the stereotype name setter does not
 * call Validate. Each validation step records a null error for its property. GetObservedEntityIds
 * lists the non-null ids the view model watches, and GetDevianceCommandContextEntityIds supplies
 * the requirement id as command context.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  /// <summary>
  /// The ModelView for the PersonaNeedsRshipViewData ViewData.
  /// Handles all context related data for the ModelView, 
  /// like the actual PersonaNeedsRshipViewData.
  /// </summary>
  [ViewModel(typeof(PersonaNeedsRshipViewData))]
  [ViewModelCommandSettings(supportedExtendedCommands: SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
  public class PersonaNeedsRshipViewModel : ValidatingViewModel
  {
    #region RequirementName

    private string _requirementName;

    public string RequirementName
    {
      get
      {
        return _requirementName;
      }

      set
      {
        // Strings compare by value, so assigning an equal name skips both Validate and the change
        // notification.
        if (_requirementName != value)
        {
          string oldValue = RequirementName;

          _requirementName = value;

          // Validate runs before the notification, so listeners see validation state that already
          // reflects the new name.
          Validate();

          FirePropertyChanged(nameof(RequirementName));
        }
      }
    }

    #endregion

    #region RequirementStereoTypeName

    private string _requirementStereoTypeName;

    public string RequirementStereoTypeName
    {
      get
      {
        return _requirementStereoTypeName;
      }
      // The setter is internal, as is SetRequirementStereoTypeName, so only code in the same
      // assembly can change this value; unlike RequirementName, no Validate call follows the
      // change.
      internal set
      {
        if (_requirementStereoTypeName != value)
        {
          _requirementStereoTypeName = value;

          FirePropertyChanged(nameof(RequirementStereoTypeName));
        }
      }
    }

    /// <summary>
    /// Goes through the internal setter, so the same equality guard and notification apply.
    /// </summary>
    internal void SetRequirementStereoTypeName(string requirementStereoTypeName)
    {
      RequirementStereoTypeName = requirementStereoTypeName;
    }

    #endregion


    #region PersonaId

    private EntityId _personaId;

    public EntityId PersonaId
    {
      get
      {
        return _personaId;
      }

      // Unlike the string setters, the id is always stored and Validate always runs, even when the
      // same id is assigned again; only the notification is conditional.
      set
      {
        EntityId oldValue = _personaId;

        _personaId = value;

        Validate();

        // Fires when the id goes from null to a value, or when EqualsIgnoreVersion reports the old
        // and new ids as different. For example, null to X fires, null to null does not, and an id
        // that EqualsIgnoreVersion treats as equal is stored without any notification.
        if ((oldValue == null && _personaId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_personaId)))
        {
          FirePropertyChanged(nameof(PersonaId));
        }
      }
    }
    #endregion

    #region RequirementId

    private EntityId _requirementId;

    public EntityId RequirementId
    {
      get
      {
        return _requirementId;
      }

      set
      {
        EntityId oldValue = _requirementId;

        _requirementId = value;

        Validate();

        // Same change test as PersonaId: whether listeners hear of the change depends on
        // EqualsIgnoreVersion, not on reference equality.
        if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
        {
          FirePropertyChanged(nameof(RequirementId));
        }
      }
    }
    #endregion

    #region RequirementStereoTypeId

    private EntityId _requirementStereoTypeId;

    public EntityId RequirementStereoTypeId
    {
      get
      {
        return _requirementStereoTypeId;
      }

      set
      {
        EntityId oldValue = _requirementStereoTypeId;

        _requirementStereoTypeId = value;

        Validate();

        if ((oldValue == null && _requirementStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementStereoTypeId)))
        {
          FirePropertyChanged(nameof(RequirementStereoTypeId));
        }
      }
    }
    #endregion


    /// <summary>
    /// Every property check runs on each call, whichever property changed, in the order shown, with
    /// the hierarchy check last.
    /// </summary>
    protected override void Validate()
    {
      ValidateRequirementName();
      ValidateRequirementStereoTypeName();
      ValidatePersonaId();
      ValidateRequirementId();
      ValidateRequirementStereoTypeId();
      ValidateRequirementStereoTypeHierarchy();
    }

    private void ValidateRequirementName()
    {
      // No condition is checked here; a null error is recorded under the property name.
      string validationError = null;

      SetValidationError(nameof(RequirementName), validationError);
    }

    private void ValidateRequirementStereoTypeName()
    {
      string validationError = null;

      SetValidationError(nameof(RequirementStereoTypeName), validationError);
    }

    private void ValidatePersonaId()
    {
      string validationError = null;

      SetValidationError(nameof(PersonaId), validationError);
    }

    private void ValidateRequirementId()
    {
      string validationError = null;

      SetValidationError(nameof(RequirementId), validationError);
    }

    private void ValidateRequirementStereoTypeId()
    {
      string validationError = null;

      SetValidationError(nameof(RequirementStereoTypeId), validationError);
    }

    /// <summary>
    /// The cast throws InvalidCastException if another ViewData type is passed. Each assignment
    /// goes through its property setter, so every changed value reruns Validate and raises its own
    /// notification, once per property.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      PersonaNeedsRshipViewData personaNeedsRshipViewData = (PersonaNeedsRshipViewData)viewData;

      RequirementName = personaNeedsRshipViewData.RequirementName;
      RequirementStereoTypeName = personaNeedsRshipViewData.RequirementStereoTypeName;

      PersonaId = personaNeedsRshipViewData.PersonaId;
      RequirementId = personaNeedsRshipViewData.RequirementId;
      RequirementStereoTypeId = personaNeedsRshipViewData.RequirementStereoTypeId;
        RequirementStereoTypeHierarchy = personaNeedsRshipViewData.RequirementStereoTypeHierarchy;
    }

    /// <summary>
    /// Writes back the requirement name and the three ids; RequirementStereoTypeName and
    /// RequirementStereoTypeHierarchy are not written to the view data.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      PersonaNeedsRshipViewData personaNeedsRshipViewData = (PersonaNeedsRshipViewData)viewData;

      personaNeedsRshipViewData.RequirementName = RequirementName;

      personaNeedsRshipViewData.PersonaId = PersonaId;
      personaNeedsRshipViewData.RequirementId = RequirementId;
      personaNeedsRshipViewData.RequirementStereoTypeId = RequirementStereoTypeId;
    }

    /// <summary>
    /// Lazy iterator: yields this view model's own EntityId, then PersonaId, RequirementId and
    /// RequirementStereoTypeId, skipping any that are null, so the sequence may be empty.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if(EntityId != null)
      {
        yield return EntityId;
      }

      if(PersonaId != null)
      {
        yield return PersonaId;
      }

      if(RequirementId != null)
      {
        yield return RequirementId;
      }

      if (RequirementStereoTypeId != null)
      {
        yield return RequirementStereoTypeId;
      }
    }

        #region RequirementStereoTypeHierarchy

    private string _requirementStereoTypeHierarchy;

    public string RequirementStereoTypeHierarchy
    {
      get
      {
        return _requirementStereoTypeHierarchy;
      }

      set
      {
        if (_requirementStereoTypeHierarchy != value)
        {
                    string oldValue = _requirementStereoTypeHierarchy;

          _requirementStereoTypeHierarchy = value;

          Validate();

          FirePropertyChanged(nameof(RequirementStereoTypeHierarchy));
        }
      }
    }

    #endregion

    private void ValidateRequirementStereoTypeHierarchy()
    {
      string validationError = null;

      SetValidationError(nameof(RequirementStereoTypeHierarchy), validationError);
    }

    /// <summary>
    /// Yields RequirementId with no null check, so the sequence always holds exactly one element,
    /// which can be null.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
        yield return RequirementId;
    }
  }
}
