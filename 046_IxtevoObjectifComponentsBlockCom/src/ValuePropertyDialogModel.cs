/*
 * Edit dialog model for a value property that also carries a default value. CopyFromViewData loads
 * ValuePropertyDialogData, edits go through the public setters, and CopyToViewData returns default
 * value, name, ids, description, element and tab settings. Each validating setter reruns the
 * eleven-step Validate pass before notifying, and the name, value type id and value type name need
 * non-empty values, with messages localized through LocalizationService. Element is a child view
 * model obtained from ViewModelFactory and parented to this dialog; ProcessResultAction is only
 * stored.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof (ValuePropertyDialogData))]
  public class ValuePropertyDialogModel : ValidatingViewModel, IDialogModel
  {
    private string _defaultValue;
    private string _name;
    private string _stereoTypeName;
    private EntityId _blockValueTypeId;
    private EntityId _stereoTypeId;
    private string _blockValueTypeName;
    private ElementViewModel _element;
    private string _description;
    private string _tabPositionSettings;
    private bool _isReadOnly;

    public Action<ViewModel> ProcessResultAction { get; set; }

    public ValuePropertyDialogModel()
    {
    }

    public string DefaultValue
    {
      get
      {
        return this._defaultValue;
      }
      set
      {
        // The field is set and validated only when the text differs by value, so assigning null
        // over null does nothing.
        if (!(this._defaultValue != value))
          return;
        this._defaultValue = value;
        this.Validate();
        this.FirePropertyChanged(nameof (DefaultValue));
      }
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        if (!(this._name != value))
          return;
        this._name = value;
        this.Validate();
        this.FirePropertyChanged("Name");
      }
    }

    public string StereoTypeName
    {
      get
      {
        return this._stereoTypeName;
      }
      // Internal and not validating; the stereotype name never carries an error.
      internal set
      {
        if (!(this._stereoTypeName != value))
          return;
        this._stereoTypeName = value;
        this.FirePropertyChanged("StereoTypeName");
      }
    }

    public EntityId BlockValueTypeId
    {
      get
      {
        return this._blockValueTypeId;
      }
      set
      {
        // The id is stored and validated before the comparison, so Validate runs even for an
        // unchanged id, and a version-only change is kept without notifying.
        EntityId blockValueTypeId = this._blockValueTypeId;
        this._blockValueTypeId = value;
        this.Validate();
        // No notification when both ids are null, or when the old id is non-null and matches the
        // new one ignoring version. Old null with a new id always notifies.
        if ((!(blockValueTypeId == null) || !(this._blockValueTypeId != null)) && (blockValueTypeId == null || blockValueTypeId.EqualsIgnoreVersion(this._blockValueTypeId)))
          return;
        this.FirePropertyChanged("BlockValueTypeId");
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return this._stereoTypeId;
      }
      set
      {
        // Follows the same order as BlockValueTypeId: store, validate, then notify unless the id
        // is unchanged ignoring version.
        EntityId stereoTypeId = this._stereoTypeId;
        this._stereoTypeId = value;
        this.Validate();
        if ((!(stereoTypeId == null) || !(this._stereoTypeId != null)) && (stereoTypeId == null || stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId)))
          return;
        this.FirePropertyChanged("StereoTypeId");
      }
    }

    public string BlockValueTypeName
    {
      get
      {
        return this._blockValueTypeName;
      }
      // Does not validate; SetBlockValueTypeName wraps it when the type name error must be
      // refreshed.
      internal set
      {
        if (!(this._blockValueTypeName != value))
          return;
        this._blockValueTypeName = value;
        this.FirePropertyChanged("BlockValueTypeName");
      }
    }

    /// <summary>
    /// Each step recomputes one property's error from the current fields, so eleven entries are
    /// refreshed on every pass.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateDefaultValue();
      this.ValidateName();
      this.ValidateStereoTypeName();
      this.ValidateBlockValueTypeId();
      this.ValidateStereoTypeId();
      this.ValidateBlockValueTypeName();
      this.ValidateElement();
      this.ValidateDescription();
      this.ValidateTabPositionSettings();
      this.ValidateIsReadOnly();
      this.ValidateProcessResultAction();
    }

    private void ValidateDefaultValue()
    {
      this.SetValidationError("DefaultValue", null);
    }

    private void ValidateName()
    {
      string localize = null;
      // IsNullOrEmpty accepts a whitespace-only name such as "  ".
      if (string.IsNullOrEmpty(this._name))
        localize = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      this.SetValidationError("Name", localize);
    }

    private void ValidateStereoTypeName()
    {
      this.SetValidationError("StereoTypeName", null);
    }

    /// <summary>
    /// A null id stores the localized "type is necessary" message; any non-null id passes.
    /// </summary>
    private void ValidateBlockValueTypeId()
    {
      string localize = null;
      if (this._blockValueTypeId == null)
        localize = LocalizationService.Localize("ValuePropertyDialog_Validation_TypeIsNecessary");
      this.SetValidationError("BlockValueTypeId", localize);
    }

    private void ValidateStereoTypeId()
    {
      this.SetValidationError("StereoTypeId", null);
    }

    private void ValidateBlockValueTypeName()
    {
      string localize = null;
      // IsNullOrWhiteSpace, so "  " fails; it uses the same message key as the id check.
      if (string.IsNullOrWhiteSpace(this._blockValueTypeName))
        localize = LocalizationService.Localize("ValuePropertyDialog_Validation_TypeIsNecessary");
      this.SetValidationError("BlockValueTypeName", localize);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Setters run in this order, and validating ones recompute every error as they go.
      // BlockValueTypeName is set after both id setters without validating, so if it is the only
      // changed value, its error is left as it was before the copy.
      ValuePropertyDialogData valuePropertyDialogData = (ValuePropertyDialogData) viewData;
      this.DefaultValue = valuePropertyDialogData.DefaultValue;
      this.Name = valuePropertyDialogData.Name;
      this.StereoTypeName = valuePropertyDialogData.StereoTypeName;
      this.BlockValueTypeId = valuePropertyDialogData.BlockValueTypeId;
      this.StereoTypeId = valuePropertyDialogData.StereoTypeId;
      this.BlockValueTypeName = valuePropertyDialogData.BlockValueTypeName;
      this.Description = valuePropertyDialogData.Description;
      this.TabPositionSettings = valuePropertyDialogData.TabPositionSettings;
      // Element data is mapped to a view model through ViewModelFactory.GetOrCreate with this
      // dialog as owner; null data clears Element.
      this.Element = valuePropertyDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, valuePropertyDialogData.Element) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // StereoTypeName and BlockValueTypeName are display values and are not written back.
      ValuePropertyDialogData valuePropertyDialogData = (ValuePropertyDialogData) viewData;
      valuePropertyDialogData.DefaultValue = this.DefaultValue;
      valuePropertyDialogData.Name = this.Name;
      valuePropertyDialogData.BlockValueTypeId = this.BlockValueTypeId;
      valuePropertyDialogData.StereoTypeId = this.StereoTypeId;
      valuePropertyDialogData.Description = this.Description;
      valuePropertyDialogData.Element = this.Element != null ? Element.GetViewData<ElementViewData>() : null;
      valuePropertyDialogData.TabPositionSettings = this.TabPositionSettings;
    }

    /// <summary>
    /// Skips null ids, so a new property without a type or stereotype reports at most its own id.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.BlockValueTypeId != null)
        yield return this.BlockValueTypeId;
      if (this.StereoTypeId != null)
        yield return this.StereoTypeId;
    }

    /// <summary>
    /// Validates explicitly because the BlockValueTypeName setter does not, even when the name is
    /// unchanged.
    /// </summary>
    internal void SetBlockValueTypeName(string name)
    {
      this.BlockValueTypeName = name;
      this.Validate();
    }

    public ElementViewModel Element
    {
      get
      {
        return this._element;
      }
      set
      {
        // An equal element leaves everything as it is; a different one is parented, validated and
        // announced.
        if (this._element == value)
          return;
        this._element = value;
        if (this._element != null)
          this._element.SetParentViewModel(this);
        this.Validate();
        this.FirePropertyChanged("Element");
      }
    }

    private void ValidateElement()
    {
      string empty = null;
      if (string.IsNullOrEmpty(this._name))
        empty = "Der Name ist erforderlich.";
      this.SetValidationError("Element", empty);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // The element is appended after the base children.
      children.Add(_element);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName = "")
    {
      // Assigning the Element child to the field skips the setter's Validate and PropertyChanged.
      // Any child, Element or not, is then parented to this dialog.
      if (propertyName == "Element")
        this._element = (ElementViewModel) childViewModel;
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    public string Description
    {
      get
      {
        return this._description;
      }
      set
      {
        if (!(this._description != value))
          return;
        this._description = value;
        this.Validate();
        this.FirePropertyChanged("Description");
      }
    }

    private void ValidateDescription()
    {
      this.SetValidationError("Description", null);
    }

    public string TabPositionSettings
    {
      get
      {
        return this._tabPositionSettings;
      }
      set
      {
        if (!(this._tabPositionSettings != value))
          return;
        this._tabPositionSettings = value;
        this.Validate();
        this.FirePropertyChanged("TabPositionSettings");
      }
    }

    private void ValidateTabPositionSettings()
    {
      this.SetValidationError("TabPositionSettings", null);
    }

    public bool IsReadOnly
    {
      get
      {
        return this._isReadOnly;
      }
      // Does not validate, since ValidateIsReadOnly always passes a null message.
      set
      {
        if (this._isReadOnly == value)
          return;
        this._isReadOnly = value;
        this.FirePropertyChanged(nameof (IsReadOnly));
      }
    }

    private void ValidateIsReadOnly()
    {
      this.SetValidationError("IsReadOnly", null);
    }

    private void ValidateProcessResultAction()
    {
      this.SetValidationError(nameof (ProcessResultAction), null);
    }
  }
}
