/*
 * Edit dialog model for a block value type property. CopyFromViewData loads
 * BlockValueTypePropertyDialogData, the user edits through the public setters, and CopyToViewData
 * writes name, ids, description, element and tab settings back, but leaves out the two display
 * names. Most setters rerun the full Validate pass, which sets one error entry per property; a
 * name, a value type id and name, and an element with a stereotype id are required. Element is a
 * child view model taken from ViewModelFactory and parented to this dialog, either by its setter
 * or by AddChild. ProcessResultAction is only stored.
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
  [ViewModel(typeof (BlockValueTypePropertyDialogData))]
  public class BlockValueTypePropertyDialogModel : ValidatingViewModel, IDialogModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private EntityId _blockValueTypeId;
    private string _blockValueTypeName;
    private ElementViewModel _element;
    private string _description;
    private string _tabPositionSettings;
    private bool _isReadOnly;

    public Action<ViewModel> ProcessResultAction { get; set; }

    public BlockValueTypePropertyDialogModel()
    {
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        // Validate runs before FirePropertyChanged, so the error state already reflects the new
        // name when listeners are notified.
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
      // Internal and not validating, because the stereotype name can never carry an error.
      internal set
      {
        if (!(this._stereoTypeName != value))
          return;
        this._stereoTypeName = value;
        this.FirePropertyChanged("StereoTypeName");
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
        // Validate runs on every assignment, even an unchanged id, because it comes before the
        // equality check; only the notification is suppressed.
        EntityId stereoTypeId = this._stereoTypeId;
        this._stereoTypeId = value;
        this.Validate();
        if ((!(stereoTypeId == null) || !(this._stereoTypeId != null)) && (stereoTypeId == null || stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId)))
          return;
        this.FirePropertyChanged("StereoTypeId");
      }
    }

    /// <summary>
    /// Recomputes all ten property errors from the current fields, so the resulting error state
    /// does not depend on which property triggered the pass.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateName();
      this.ValidateStereoTypeName();
      this.ValidateStereoTypeId();
      this.ValidateBlockValueTypeId();
      this.ValidateBlockValueTypeName();
      this.ValidateElement();
      this.ValidateDescription();
      this.ValidateTabPositionSettings();
      this.ValidateIsReadOnly();
      this.ValidateProcessResultAction();
    }

    private void ValidateName()
    {
      string localize = null;
      // Uses IsNullOrEmpty, so a name made only of spaces, such as "  ", passes, unlike the
      // whitespace check on the value type name.
      if (string.IsNullOrEmpty(this._name))
        localize = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      this.SetValidationError("Name", localize);
    }

    /// <summary>
    /// The stereotype name and id steps always pass a null message; only name, value type id, value
    /// type name and element can get an error here.
    /// </summary>
    private void ValidateStereoTypeName()
    {
      this.SetValidationError("StereoTypeName", null);
    }

    private void ValidateStereoTypeId()
    {
      this.SetValidationError("StereoTypeId", null);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // StereoTypeName and BlockValueTypeName use non-validating setters, and Description,
      // TabPositionSettings and Element validate only when they change. So if BlockValueTypeName
      // is the only value that differs, its error is not recomputed by this copy.
      BlockValueTypePropertyDialogData valueTypePropertyDialogData = (BlockValueTypePropertyDialogData) viewData;
      this.Name = valueTypePropertyDialogData.Name;
      this.StereoTypeName = valueTypePropertyDialogData.StereoTypeName;
      this.StereoTypeId = valueTypePropertyDialogData.StereoTypeId;
      this.BlockValueTypeId = valueTypePropertyDialogData.BlockValueTypeId;
      this.BlockValueTypeName = valueTypePropertyDialogData.BlockValueTypeName;
      this.Description = valueTypePropertyDialogData.Description;
      this.TabPositionSettings = valueTypePropertyDialogData.TabPositionSettings;
      // Element data is resolved through ViewModelFactory.GetOrCreate with this dialog as owner;
      // null data clears Element.
      this.Element = valueTypePropertyDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, valueTypePropertyDialogData.Element) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Only editable values are written back. StereoTypeName and BlockValueTypeName are not
      // copied, and Element is turned back into its ElementViewData.
      BlockValueTypePropertyDialogData valueTypePropertyDialogData = (BlockValueTypePropertyDialogData) viewData;
      valueTypePropertyDialogData.Name = this.Name;
      valueTypePropertyDialogData.StereoTypeId = this.StereoTypeId;
      valueTypePropertyDialogData.BlockValueTypeId = this.BlockValueTypeId;
      valueTypePropertyDialogData.Description = this.Description;
      valueTypePropertyDialogData.Element = this.Element != null ? Element.GetViewData<ElementViewData>() : null;
      valueTypePropertyDialogData.TabPositionSettings = this.TabPositionSettings;
    }

    /// <summary>
    /// Reports the dialog's own id, the stereotype id and the value type id, skipping any that are
    /// null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.StereoTypeId != null)
        yield return this.StereoTypeId;
      if (this.BlockValueTypeId != null)
        yield return this.BlockValueTypeId;
    }

    public EntityId BlockValueTypeId
    {
      get
      {
        return this._blockValueTypeId;
      }
      set
      {
        // Same store-validate-compare order as StereoTypeId: the id is validated on every
        // assignment, but notification needs a change beyond version.
        EntityId blockValueTypeId = this._blockValueTypeId;
        this._blockValueTypeId = value;
        this.Validate();
        if ((!(blockValueTypeId == null) || !(this._blockValueTypeId != null)) && (blockValueTypeId == null || blockValueTypeId.EqualsIgnoreVersion(this._blockValueTypeId)))
          return;
        this.FirePropertyChanged("BlockValueTypeId");
      }
    }

    public string BlockValueTypeName
    {
      get
      {
        return this._blockValueTypeName;
      }
      // Internal and non-validating; callers that need the BlockValueTypeName error refreshed use
      // SetBlockValueTypeName.
      internal set
      {
        if (!(this._blockValueTypeName != value))
          return;
        this._blockValueTypeName = value;
        this.FirePropertyChanged("BlockValueTypeName");
      }
    }

    private void ValidateBlockValueTypeId()
    {
      string localize = null;
      if (this._blockValueTypeId == null)
        localize = LocalizationService.Localize("BlockValueTypePropertyDialog_Validation_TypeIsNecessary");
      this.SetValidationError("BlockValueTypeId", localize);
    }

    private void ValidateBlockValueTypeName()
    {
      string localize = null;
      // Uses IsNullOrWhiteSpace, so "  " fails here. The id and name checks share one message key,
      // so a missing type shows the same text under both.
      if (string.IsNullOrWhiteSpace(this._blockValueTypeName))
        localize = LocalizationService.Localize("BlockValueTypePropertyDialog_Validation_TypeIsNecessary");
      this.SetValidationError("BlockValueTypeName", localize);
    }

    /// <summary>
    /// Validate is called even when the name did not change, because the setter it wraps never
    /// validates.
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
        // When the value equals the current element, nothing happens: no reparenting, validation
        // or notification.
        if (this._element == value)
          return;
        this._element = value;
        // A new element is parented to this dialog before validation; a null element skips this
        // and then fails ValidateElement.
        if (this._element != null)
          this._element.SetParentViewModel(this);
        this.Validate();
        this.FirePropertyChanged("Element");
      }
    }

    private void ValidateElement()
    {
      string localize = null;
      // Fails both when no element is set and when the element has no stereotype id.
      if (this._element == null || this._element.StereoTypeId == null)
        localize = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
      this.SetValidationError("Element", localize);
    }

    protected override List<ViewModel> GetChildren()
    {
      // The element is appended to whatever children the base class reports.
      List<ViewModel> children = base.GetChildren();
      children.Add(_element);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName = "")
    {
      // An Element child is written straight to the field, bypassing the setter, so no Validate
      // and no PropertyChanged follow. Every child, Element or not, gets this dialog as its
      // parent.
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
      // Unlike the other public setters it does not validate, since ValidateIsReadOnly always
      // passes a null message.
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
