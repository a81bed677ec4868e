using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
  /// <summary>
  /// Editable link from a profile to one view type extension, identified only by its Guid and
  /// written back to the view data on save.
  /// </summary>
  [ViewModelAttribute(typeof(ProfileConfigurationViewTypeExtensionViewData))]
  public class ProfileConfigurationViewTypeExtensionViewModel : ValidatingViewModel
  {
    private Guid _extensionUuid;

    #region --- Properties ---

    /// <summary>
    /// ExtensionUuid
    /// </summary>
    public Guid ExtensionUuid
    {
      get
      {
        return _extensionUuid;
      }
      set
      {
        if (_extensionUuid != value)
        {
          _ = ExtensionUuid;
          _extensionUuid = value;
          // Validation runs before the change notification, so listeners already see the new
          // validation state.
          Validate();
          FirePropertyChanged("ExtensionUuid");
        }
      }
    }

    #endregion
    #region --- Methods ---
    protected override void Validate()
    {
      ValidateExtensionUuid();
    }

    private void ValidateExtensionUuid()
    {
      // No rule rejects a value here, so this always clears any error recorded for ExtensionUuid.
      string errorMessage = null;
      SetValidationError("ExtensionUuid", errorMessage);
    }

    /// <summary>
    /// Initializes the view model from the view data.
    /// </summary>
    /// <param name="viewData">the data of this view model</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Goes through the property setter, so loading also validates and raises a change
      // notification when the Guid differs.
      var castViewData = (ProfileConfigurationViewTypeExtensionViewData)viewData;
      ExtensionUuid = castViewData.ExtensionUuid;
    }

    /// <summary>
    /// Transforms view model into view data
    /// </summary>
    /// <param name="viewData">the originating view data</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      ((ProfileConfigurationViewTypeExtensionViewData)viewData).ExtensionUuid = ExtensionUuid;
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
