/*
 * Carries the per-instance settings of a user story board view: whether grid headers are expanded,
 * whether only associated requirements are shown, a view identifier, and two settings strings for
 * columns and pinned states. All five values are copied from view data and back again in full, so
 * the model is a straight round trip with no derived values. Each public setter stores a changed
 * value, runs Validate and then announces the change. Every check sets a null error, so validation
 * never holds back a setting.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardInstanceSettingsViewData))]
  public class UserStoryBoardInstanceSettingsViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    private bool _gridHeadersExpanded;
    private bool _onlyShowAssociatedRequirements;
    private string _viewUuid;
    private string _userStoryBoardColumnSettings;
    private string _pinnedStateSettings;
    /// <summary>
    /// The five checks are independent, and each passes null for its own property.
    /// </summary>
    protected override void Validate() {
      ValidateGridHeadersExpanded();
      ValidateOnlyShowAssociatedRequirements();
      ValidateViewUuid();
      ValidateUserStoryBoardColumnSettings();
      ValidatePinnedStateSettings();
    }
    public bool GridHeadersExpanded {
      get {
        return _gridHeadersExpanded;
      }
      set {
        if ((_gridHeadersExpanded != value)) {
          _gridHeadersExpanded = value;
          Validate();
          FirePropertyChanged("GridHeadersExpanded");
        }
      }
    }
    private void ValidateGridHeadersExpanded() {
      string validationError = null;
      SetValidationError("GridHeadersExpanded", validationError);
    }
    public bool OnlyShowAssociatedRequirements {
      get {
        return _onlyShowAssociatedRequirements;
      }
      set {
        if ((_onlyShowAssociatedRequirements != value)) {
          _onlyShowAssociatedRequirements = value;
          Validate();
          FirePropertyChanged("OnlyShowAssociatedRequirements");
        }
      }
    }
    private void ValidateOnlyShowAssociatedRequirements() {
      string validationError = null;
      SetValidationError("OnlyShowAssociatedRequirements", validationError);
    }
    public string ViewUuid {
      get {
        return _viewUuid;
      }
      set {
        // String inequality here compares by value, so assigning an equal string from a different
        // instance neither revalidates nor notifies.
        if ((_viewUuid != value)) {
          _viewUuid = value;
          Validate();
          FirePropertyChanged("ViewUuid");
        }
      }
    }
    private void ValidateViewUuid() {
      string validationError = null;
      SetValidationError("ViewUuid", validationError);
    }
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardInstanceSettingsViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardInstanceSettingsViewData)(viewData));
      GridHeadersExpanded = castedViewData.GridHeadersExpanded;
      OnlyShowAssociatedRequirements = castedViewData.OnlyShowAssociatedRequirements;
      // ViewUuid is taken as a plain string; its format is not checked.
      ViewUuid = castedViewData.ViewUuid;
      UserStoryBoardColumnSettings = castedViewData.UserStoryBoardColumnSettings;
      PinnedStateSettings = castedViewData.PinnedStateSettings;
    }
    /// <summary>
    /// Writes back the same five values CopyFromViewData reads, so a round trip keeps every
    /// setting.
    /// </summary>
    protected override void CopyToViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardInstanceSettingsViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.UserStoryBoardInstanceSettingsViewData)(viewData));
      castedViewData.GridHeadersExpanded = GridHeadersExpanded;
      castedViewData.OnlyShowAssociatedRequirements = OnlyShowAssociatedRequirements;
      castedViewData.ViewUuid = ViewUuid;
      castedViewData.UserStoryBoardColumnSettings = UserStoryBoardColumnSettings;
      castedViewData.PinnedStateSettings = PinnedStateSettings;
    }
    /// <summary>
    /// Only the settings' own id is observed.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
    }
    public string UserStoryBoardColumnSettings {
      get {
        return _userStoryBoardColumnSettings;
      }
      set {
        // The column settings are kept as one opaque string; this model neither parses nor checks
        // it.
        if ((_userStoryBoardColumnSettings != value)) {
          _userStoryBoardColumnSettings = value;
          Validate();
          FirePropertyChanged("UserStoryBoardColumnSettings");
        }
      }
    }
    private void ValidateUserStoryBoardColumnSettings() {
      string validationError = null;
      SetValidationError("UserStoryBoardColumnSettings", validationError);
    }
    /// <summary>
    /// Something like {Kanban, Sprint, BacklogCurrent, BacklogFuture, BacklogDone}
    /// </summary>
    public string PinnedStateSettings {
      get {
        return _pinnedStateSettings;
      }
      set {
        // Stored as one string; this model does not split or check the pinned states it lists.
        if ((_pinnedStateSettings != value)) {
          _pinnedStateSettings = value;
          Validate();
          FirePropertyChanged("PinnedStateSettings");
        }
      }
    }
    private void ValidatePinnedStateSettings() {
      string validationError = null;
      SetValidationError("PinnedStateSettings", validationError);
    }
  }
}
