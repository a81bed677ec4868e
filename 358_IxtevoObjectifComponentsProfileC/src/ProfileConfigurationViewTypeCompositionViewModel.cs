using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
  /// <summary>
  /// Editable link from a profile to one view type composition, identified only by its Guid and
  /// written back to the view data on save.
  /// </summary>
  [ViewModelAttribute(typeof(ProfileConfigurationViewTypeCompositionViewData))]
  public class ProfileConfigurationViewTypeCompositionViewModel : ValidatingViewModel
  {
    private Guid _compositionUuid;

    #region --- Properties ---

    /// <summary>
    /// CompositionUuid
    /// </summary>
    public Guid CompositionUuid
    {
      get
      {
        return _compositionUuid;
      }
      set
      {
        if (_compositionUuid != value)
        {
          _ = CompositionUuid;
          _compositionUuid = value;
          // Validation runs before the change notification, so listeners already see the new
          // validation state.
          Validate();
          FirePropertyChanged("CompositionUuid");
        }
      }
    }

    #endregion
    #region --- Methods ---
    protected override void Validate()
    {
      ValidateCompositionUuid();
    }

    private void ValidateCompositionUuid()
    {
      // No rule rejects a value here, so this always clears any error recorded for
      // CompositionUuid.
      string errorMessage = null;
      SetValidationError("CompositionUuid", errorMessage);
    }

    /// <summary>
    /// Initializes the view model from the view data.
    /// </summary>
    /// <param name="viewData">the data of this view model</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Goes through the property setter, so loading also validates and raises a change
      // notification when the Guid differs.
      var castViewData = (ProfileConfigurationViewTypeCompositionViewData)viewData;
      CompositionUuid = castViewData.CompositionUuid;
    }

    /// <summary>
    /// Transforms view model into view data
    /// </summary>
    /// <param name="viewData">the originating view data</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      ((ProfileConfigurationViewTypeCompositionViewData)viewData).CompositionUuid = CompositionUuid;
    }

    /// <summary>
    /// Get EntityIds of the Entity that is/are presented in this ViewModel (observed)
    /// </summary>
    /// <returns>Observed EntityIds</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    #endregion
  }
}
