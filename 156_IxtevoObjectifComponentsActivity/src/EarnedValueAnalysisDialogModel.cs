/*
 * Backs a dialog that configures an earned value analysis for a context activity. It holds a name,
 * the activity, a sprint duration, and an earned value kind kept both as a number and as an enum.
 * Every editable setter reruns Validate, which runs all seven property checks; only the Name,
 * ActivityId and SprintDuration checks can produce a localized error, and the others clear theirs.
 * CopyFromViewData loads the data, substitutes a default sprint duration and validates once more.
 * CopyToViewData writes back the name, activity identifier, sprint duration and kind.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;

  [ViewModelAttribute(
    typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueAnalysisDialogData)
  )]
  public class EarnedValueAnalysisDialogModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
  {
    #region Properties

    private string _name;
    private string _activityName;
    private global::Ixtevo.RiaFramework.RiaViewData.EntityId _activityId;
    private long _sprintDuration;
    private bool _isReadOnly;
    private long _earnedValueKind;
    
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // Validation runs only when the name actually changes; the final Validate in
        // CopyFromViewData covers an unchanged value.
        if (_name != value)
        {
          var oldValue = _name;
          _name = value;
          this.Validate();
          FirePropertyChanged(nameof(this.Name));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the activityName.
    /// </summary>
    public string ActivityName
    {
      get
      {
        return _activityName;
      }
      internal set
      {
        if (_activityName != value)
        {
          var oldValue = _activityName;
          _activityName = value;
          FirePropertyChanged(nameof(this.ActivityName));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the activityId.
    /// </summary>
    public global::Ixtevo.RiaFramework.RiaViewData.EntityId ActivityId
    {
      get
      {
        return _activityId;
      }
      set
      {
        var oldId = _activityId;
        // The value is assigned and validated before the change test, so clearing the identifier
        // to null records the empty-activity error at once.
        _activityId = value;
        this.Validate();
        if ((oldId == null && _activityId != null) ||
            (oldId != null && !oldId.EqualsIgnoreVersion(_activityId)))
        {
          FirePropertyChanged(nameof(this.ActivityId));
        }
      }
    }
    #endregion
    #region CopyFromViewData

    protected override void Validate()
    {
      this.ValidateName();
      this.ValidateActivityName();
      this.ValidateActivityId();
      this.ValidateSprintDuration();
      this.ValidateIsReadOnly();
      this.ValidateEarnedValueKind();
      this.ValidateEarnedValueKindAsEnum();
    }

    private void ValidateName()
    {
      global::System.String message = null;
      // A null or empty name fails, but a name made only of whitespace passes.
      if (string.IsNullOrEmpty(_name))
      {
        message = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }
      this.SetValidationError(nameof(this.Name), message);
    }

    private void ValidateActivityName()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.ActivityName), message);
    }

    private void ValidateActivityId()
    {
      global::System.String message = null;
      if (_activityId == null)
      {
        message = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("EarnedValueAnalysisDialogModel_Validation_ContextActivityIdIsEmpty");
      }
      this.SetValidationError(nameof(this.ActivityId), message);
    }

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueAnalysisDialogData)(viewData);
      this.Name = data.Name;
      this.ActivityName = data.ActivityName;
      this.ActivityId = data.ActivityId;
      this.SprintDuration = data.SprintDuration;
      this.EarnedValueKind = data.EarnedValueKind;
      // The default applies only when the stored duration is still 0 after the copy. On a fresh
      // model with data 0, the setter sees no change, so 0 remains and becomes 10 here. Data 1 is
      // clamped to 2 by the setter, and data 0 over an existing 5 is also clamped to 2, so neither
      // case reaches this default.
      if (this.SprintDuration == 0)
      {
        this.SprintDuration = DEFAULT_SPRINT_DURATION;
      }
      // Raised explicitly because the kind setter skips its notifications when the value is
      // unchanged, yet the enum view must still be reread after a load.
      this.FirePropertyChanged(nameof(this.EarnedValueKindAsEnum));
      // A final pass, so the errors reflect the fully loaded state, including properties whose
      // setters did nothing because their value was unchanged.
      this.Validate();
    }
    
    /// <summary>
    /// Copies all properties from this model to the view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied to.
    /// </param>
    protected override void CopyToViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueAnalysisDialogData)(viewData);
      // ActivityName and IsReadOnly are not written back.
      data.Name = this.Name;
      data.ActivityId = this.ActivityId;
      data.SprintDuration = this.SprintDuration;
      data.EarnedValueKind = this.EarnedValueKind;
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      if (this.ActivityId != null)
      {
        yield return this.ActivityId;
      }
    }
    #endregion

    /// <summary>
    /// Sets the identifier first; its setter validates and may notify, while ActivityName carries
    /// no check of its own.
    /// </summary>
    internal void SetContextActivity(EntityId entityId, string activityName)
    {
      this.ActivityId = entityId;
      this.ActivityName = activityName;
    }

    /// <summary>
    /// Used when the loaded duration is 0. It lies inside the 2 to long.MaxValue range that the
    /// setter enforces.
    /// </summary>
    private const long DEFAULT_SPRINT_DURATION = 10;

    /// <summary>
    /// Gets or sets the sprintDuration.
    /// </summary>
    public long SprintDuration
    {
      get
      {
        return _sprintDuration;
      }
      set
      {
        if (_sprintDuration != value)
        {
          var oldValue = _sprintDuration;
          _sprintDuration = value;
          // The clamp runs after the equality test, so the stored value can differ from the one
          // assigned. Setting 1 stores 2, and a later assignment of 1 compares against 2 and is
          // clamped again.
          if (_sprintDuration < this.MinimumSprintDuration)
          {
            _sprintDuration = this.MinimumSprintDuration;
          }
          else if (_sprintDuration > this.MaximumSprintDuration)
          {
            _sprintDuration = this.MaximumSprintDuration;
          }
          this.Validate();
          FirePropertyChanged(nameof(this.SprintDuration));
        }
      }
    }

    /// <summary>
    /// The fixed lower bound used by the clamp in SprintDuration. ValidateSprintDuration repeats it
    /// as a literal 2, so both places must change together.
    /// </summary>
    public long MinimumSprintDuration {
      get {
        return 2;
      }
    }

    public long MaximumSprintDuration {
      get {
        return long.MaxValue;
      }
    }
    
    private void ValidateSprintDuration()
    {
      global::System.String message = null;
      // Because the setter clamps, a value below 2 appears here only while the field still holds
      // its initial 0. For example, the Name setter validates during CopyFromViewData before the
      // duration is copied, and later passes clear that error.
      if (_sprintDuration < 2 || _sprintDuration > long.MaxValue)
      {
        message = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("EarnedValueAnalysisDialogModel_Validation_SprintDuration");
      }
      this.SetValidationError(nameof(this.SprintDuration), message);
    }
    
    /// <summary>
    /// Gets or sets the isReadOnly.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        if (_isReadOnly != value)
        {
          var oldValue = _isReadOnly;
          _isReadOnly = value;
          FirePropertyChanged(nameof(this.IsReadOnly));
        }
      }
    }
    
    private void ValidateIsReadOnly()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.IsReadOnly), message);
    }

    /// <summary>
    /// Gets or sets the earnedValueKind.
    /// </summary>
    public long EarnedValueKind
    {
      get
      {
        return _earnedValueKind;
      }
      set
      {
        if (_earnedValueKind != value)
        {
          var oldValue = _earnedValueKind;
          _earnedValueKind = value;
          // The enum view is notified before validation and the numeric property after it.
          this.FirePropertyChanged(nameof(this.EarnedValueKindAsEnum));
          this.Validate();
          FirePropertyChanged(nameof(this.EarnedValueKind));
        }
      }
    }
    
    private void ValidateEarnedValueKind()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.EarnedValueKind), message);
    }
    
    /// <summary>
    /// Gets or sets the earnedValueKind.
    /// </summary>
    public Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums.EarnedValueKind EarnedValueKindAsEnum
    {
      get
      {
        // A plain cast, so any stored number comes back as an enum value without checking, even
        // one with no matching member.
        return (Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums.EarnedValueKind)(_earnedValueKind);
      }
      set
      {
        var newValue = (long)value;
        if (_earnedValueKind != newValue)
        {
          var oldValue = _earnedValueKind;
          // Writes the shared field directly, so both properties stay in step without running the
          // numeric setter as well.
          _earnedValueKind = newValue;
          FirePropertyChanged(nameof(this.EarnedValueKind));
          FirePropertyChanged(nameof(this.EarnedValueKindAsEnum));
          this.Validate();
        }
      }
    }
    
    private void ValidateEarnedValueKindAsEnum()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.EarnedValueKindAsEnum), message);
    }
  }
}
