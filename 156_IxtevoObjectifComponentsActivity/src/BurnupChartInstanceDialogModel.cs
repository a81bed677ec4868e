/*
 * Backs the dialog for a burnup chart instance. It takes the context activity's name and id plus
 * the chart name from view data, exposes Name through a public setter, and writes only Name and
 * ActivityId back. Validation runs as a whole through Validate, which the Name and ActivityId
 * setters and CopyFromViewData call, so the error state of every property is refreshed together.
 * Only an empty name or a missing activity id produce an error text. SetContextActivity lets other
 * code point the dialog at a different activity after loading.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDialogData))]
  public class BurnupChartInstanceDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    private string _activityName;
    private string _name;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _activityId;
    private bool _isReadOnly;
    /// <summary>
    /// Runs every per-property check; the ActivityName and IsReadOnly checks always pass null, so
    /// only Name and ActivityId can report errors.
    /// </summary>
    protected override void Validate() {
      ValidateActivityName();
      ValidateName();
      ValidateActivityId();
      ValidateIsReadOnly();
    }
    /// <summary>
    /// Name of the context activity.
    /// </summary>
    public string ActivityName {
      get {
        return _activityName;
      }
      internal set {
        if ((_activityName != value)) {
          _activityName = value;
          FirePropertyChanged("ActivityName");
        }
      }
    }
    private void ValidateActivityName() {
      string validationError = null;
      SetValidationError("ActivityName", validationError);
    }
    /// <summary>
    /// Name of the burnup chart instance.
    /// </summary>
    public string Name {
      get {
        return _name;
      }
      set {
        if ((_name != value)) {
          _name = value;
          // Validation runs before the notification, so the Name error is already updated when the
          // change is announced.
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }
    private void ValidateName() {
      string validationError = null;
      // Only null or empty fails; a name made of spaces passes this check.
      if (string
              .IsNullOrEmpty(_name)) {
        validationError = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }
      SetValidationError("Name", validationError);
    }
    /// <summary>
    /// Id of the context activity.
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId ActivityId {
      get {
        return _activityId;
      }
      set {
        // The value is always stored and validated, but the notification fires only when the
        // entity itself changes; a null-to-null assignment, or the same entity at another version,
        // stays silent.
        Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _activityId;
        _activityId = value;
        Validate();
        
        if (((oldValue == null)
                    && (_activityId != null))
              ||
              ((oldValue != null)
                    && !oldValue.EqualsIgnoreVersion(_activityId))) {
          FirePropertyChanged("ActivityId");
        }
        
      }
    }
    private void ValidateActivityId() {
      string validationError = null;
      if ((_activityId == null)) {
        validationError = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("BurnupChartInstanceDialogModel_Validation_ContextActivityIdIsEmpty");
      }
      SetValidationError("ActivityId", validationError);
    }
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDialogData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDialogData)(viewData));
      ActivityName = castedViewData.ActivityName;
      Name = castedViewData.Name;
      ActivityId = castedViewData.ActivityId;
      // The setters skip Validate when a copied value equals the current one, so this call makes
      // sure errors are evaluated anyway, for example when the incoming Name matches the stored
      // one.
      Validate();
    }
    protected override void CopyToViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      // ActivityName and IsReadOnly are not written back.
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDialogData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDialogData)(viewData));
      castedViewData.Name = Name;
      castedViewData.ActivityId = ActivityId;
    }
    /// <summary>
    /// Yields the dialog's own id and, when set, the context activity id, so zero to two ids.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
      if ((ActivityId != null)) {
        yield return ActivityId;
      }
    }
    /// <summary>
    /// ActivityId is set first, which revalidates, then ActivityName, whose setter triggers no
    /// validation.
    /// </summary>
    internal void SetContextActivity(Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string activityName) {
      ActivityId = entityId;
      ActivityName = activityName;
    }
    /// <summary>
    /// Neither read from nor written to view data here, and its setter does not revalidate.
    /// </summary>
    public bool IsReadOnly {
      get {
        return _isReadOnly;
      }
      set {
        if ((_isReadOnly != value)) {
          _isReadOnly = value;
          FirePropertyChanged("IsReadOnly");
        }
      }
    }
    private void ValidateIsReadOnly() {
      string validationError = null;
      SetValidationError("IsReadOnly", validationError);
    }
  }
}
