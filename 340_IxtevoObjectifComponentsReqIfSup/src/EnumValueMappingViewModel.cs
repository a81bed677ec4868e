/*
 * Holds the editable state of one enum value mapping (an identifier, a property type value UUID, a
 * new name and two flags) for binding, and moves it to and from EnumValueMappingViewData. Each
 * property setter ignores an unchanged value. Otherwise it stores the value, reruns Validate over
 * all five properties and then raises PropertyChanged, so listeners see validation state that
 * already reflects the new value. Data enters through CopyFromViewData and leaves through
 * CopyToViewData, and both cast the given ViewData to EnumValueMappingViewData.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  [ViewModel(typeof(EnumValueMappingViewData))]
  public class EnumValueMappingViewModel : ValidatingViewModel
  {
    #region Attributes

    private string _enumValueIdentifier;
    private string _enumPropertyTypeValueUuid;
    private string _newName;
    private bool _isNew;
    private bool _wasMerged;
    #endregion

    #region Properties

    public string EnumValueIdentifier
    {
      get { return _enumValueIdentifier; }
      set
      {
        // Plain string comparison: setting the same text again does nothing, so no validation pass
        // or event happens.
        if (_enumValueIdentifier != value)
        {
          _enumValueIdentifier = value;
          // Validate runs before the event so that handlers reading validation errors already see
          // the state for the new value.
          Validate();
          FirePropertyChanged(nameof(EnumValueIdentifier));
        }
      }
    }

    public string EnumPropertyTypeValueUuid
    {
      get { return _enumPropertyTypeValueUuid; }
      set
      {
        if (_enumPropertyTypeValueUuid != value)
        {
          _enumPropertyTypeValueUuid = value;
          Validate();
          FirePropertyChanged(nameof(EnumPropertyTypeValueUuid));
        }
      }
    }

    public string NewName
    {
      get { return _newName; }
      set
      {
        if (_newName != value)
        {
          _newName = value;
          Validate();
          FirePropertyChanged(nameof(NewName));
        }
      }
    }

    #endregion

    #region Constructor

    public EnumValueMappingViewModel()
    {
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Rechecks every property, not just the changed one, and each check passes null as the error
    /// for its property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateEnumValueIdentifier();
      ValidateEnumPropertyTypeValueUuid();
      ValidateNewName();
      ValidateIsNew();
      ValidateWasMerged();
    }

    private void ValidateEnumValueIdentifier()
    {
      string EnumValueIdentifierValidationError = null;

      SetValidationError(nameof(EnumValueIdentifier), EnumValueIdentifierValidationError);
    }

    private void ValidateEnumPropertyTypeValueUuid()
    {
      string EnumPropertyTypeValueUuidValidationError = null;

      SetValidationError(nameof(EnumPropertyTypeValueUuid), EnumPropertyTypeValueUuidValidationError);
    }

    /// <summary>
    /// Assigns through the public setters, so each field that differs from the view data triggers
    /// its own Validate call and PropertyChanged event. The cast throws InvalidCastException for
    /// any other ViewData type.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var model = (EnumValueMappingViewData)viewData;

      EnumValueIdentifier = model.EnumValueIdentifier;
      EnumPropertyTypeValueUuid = model.EnumPropertyTypeValueUuid;
      NewName = model.NewName;
      IsNew = model.IsNew;
      WasMerged = model.WasMerged;
    }

    /// <summary>
    /// Writes all five values back, so a round trip through CopyFromViewData and CopyToViewData
    /// leaves the view data values unchanged.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var model = (EnumValueMappingViewData)viewData;

      model.EnumValueIdentifier = EnumValueIdentifier;
      model.EnumPropertyTypeValueUuid = EnumPropertyTypeValueUuid;
      model.NewName = NewName;
      model.IsNew = IsNew;
      model.WasMerged = WasMerged;
    }

    // Must be implemented if any external Ids are referenced.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only the model's own EntityId is observed, because none of the string or flag fields hold
      // an EntityId.
      if (EntityId != null)
        yield return EntityId;
    }
    #endregion

    #region Validation Methods
    private void ValidateNewName()
    {
      string validationError = null;

      SetValidationError(nameof(NewName), validationError);
    }

    public bool IsNew
    {
      get { return _isNew; }
      set
      {
        // Booleans compare by value, so only a true/false flip reaches Validate and the event.
        if (_isNew != value)
        {
          _isNew = value;
          Validate();
          FirePropertyChanged(nameof(IsNew));
        }
      }
    }
    private void ValidateIsNew()
    {
      string validationError = null;

      SetValidationError(nameof(IsNew), validationError);
    }

    public bool WasMerged
    {
      get { return _wasMerged; }
      set
      {
        if (_wasMerged != value)
        {
          _wasMerged = value;
          Validate();
          FirePropertyChanged(nameof(WasMerged));
        }
      }
    }
    private void ValidateWasMerged()
    {
      string validationError = null;

      SetValidationError(nameof(WasMerged), validationError);
    }

    #endregion
  }
}
