/*
 * Backs a dialog for naming and editing a document template, mirroring a
 * DocumentTemplateDialogData object. CopyFromViewData loads the fields through the public setters,
 * so most of them revalidate and raise change notifications while loading. CopyToViewData writes
 * the editable values back. Validate runs every per-field check in a fixed order, and only the
 * name check can record an error; the others store a null error. An optional ElementViewModel
 * child is parented to this dialog and reported through GetChildren and AddChild.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels

{
  [ViewModel(typeof (DocumentTemplateDialogData))]
  public class DocumentTemplateDialogModel : ValidatingViewModel
  {
    private string _name;
    private ElementViewModel _elementView;
    private EntityId _contextStereoTypeId;
    private string _contextStereoTypeName;
    private string _newlySelectedContextStereoTypeName;
    private string _templateContent;
    private string _dataFormat;
    private string _tabPositionSettings;
    private bool _isReadOnly;

    /// <summary>
    /// Plain auto-property: setting it neither validates nor raises a change notification.
    /// </summary>
    public bool OpenTemplate { get; set; }

    public DocumentTemplateDialogModel()
    {
    }

    public string Name
    {
      get => _name;
      set
      {
        // Equal values return early, so assigning the same name again neither revalidates nor
        // notifies.
        if (!(_name != value))
          return;
        _name = value;
        // Validation runs before the notification, so listeners reacting to the change already see
        // the updated error state.
        Validate();
        FirePropertyChanged(nameof (Name));
      }
    }

    public ElementViewModel ElementView
    {
      get => _elementView;
      set
      {
        if (_elementView == value)
          return;
        _elementView = value;
        // A null element is allowed, and only a non-null one is parented to this dialog.
        if (_elementView != null)
          _elementView.SetParentViewModel(this);
        Validate();
        FirePropertyChanged(nameof (ElementView));
      }
    }

    protected override void Validate()
    {
      ValidateOpenTemplate();
      ValidateName();
      ValidateElementView();
      ValidateContextStereoTypeId();
      ValidateContextStereoTypeName();
      ValidateNewlySelectedContextStereoTypeName();
      ValidateTemplateContent();
      ValidateDataFormat();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
    }

    /// <summary>
    /// A null or empty name gets the empty-name message. Otherwise a name with any character from
    /// Path.GetInvalidFileNameChars, such as the '/' in "a/b", gets the invalid-character message
    /// formatted with the name. A valid name stores a null error, which clears any earlier one.
    /// </summary>
    private void ValidateName()
    {
      string error = null;
      if (string.IsNullOrEmpty(_name))
      {
        error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
      }
      else
      {
        if (_name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
          error = string.Format(LocalizationService.Localize("CoreComponent_Validation_NameContainsInvalidCharacters"), _name);
      }

      SetValidationError(nameof (Name), error);
    }

    private void ValidateElementView()
    {
      string error = null;
      SetValidationError("ElementView", error);
    }

    /// <summary>
    /// The element view is appended after the children the base class returns.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_elementView);
      return children;
    }

    /// <summary>
    /// Routes a child by the property it belongs to, and every child, whether routed here or by the
    /// base class, is then parented to this dialog.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "ElementView":
          // Assigns the field directly, which bypasses the ElementView setter's validation and
          // notification.
          _elementView = (ElementViewModel) childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Each assignment goes through a setter, so Name, ContextStereoTypeId, DataFormat,
    /// TabPositionSettings and ElementView call Validate as they load.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var documentTemplateDialogData = (DocumentTemplateDialogData) viewData;
      Name = documentTemplateDialogData.Name;
      ContextStereoTypeId = documentTemplateDialogData.ContextStereoTypeId;
      ContextStereoTypeName = documentTemplateDialogData.ContextStereoTypeName;
      TemplateContent = documentTemplateDialogData.TemplateContent;
      DataFormat = documentTemplateDialogData.DataFormat;
      TabPositionSettings = documentTemplateDialogData.TabPositionSettings;
      // A null element in the data leaves ElementView null; otherwise ViewModelFactory.GetOrCreate
      // supplies the model, with this dialog passed in.
      ElementView = documentTemplateDialogData.ElementView == null ? null : ViewModelFactory.GetOrCreate<ElementViewModel>(this, documentTemplateDialogData.ElementView);
      // Clears any pending stereotype choice, so after a load the displayed name is the stored
      // context stereotype name.
      NewlySelectedContextStereoTypeName = null;
    }

    /// <summary>
    /// ContextStereoTypeName and NewlySelectedContextStereoTypeName are not written back, and the
    /// element view is converted to ElementViewData only when present.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (DocumentTemplateDialogData) viewData;
      data.Name = Name;
      data.ContextStereoTypeId = ContextStereoTypeId;
      data.TemplateContent = TemplateContent;
      data.DataFormat = DataFormat;
      data.ElementView = ElementView == null ? null : ElementView.GetViewData<ElementViewData>();
      data.TabPositionSettings = TabPositionSettings;
    }

    /// <summary>
    /// Yields only non-null ids: the dialog's own entity id, then the context stereotype id.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ContextStereoTypeId != null)
        yield return ContextStereoTypeId;
    }

    public EntityId ContextStereoTypeId
    {
      get => _contextStereoTypeId;
      set
      {
        // The value is always stored and validated. The notification fires only when a null id
        // becomes non-null or when a non-null id changes ignoring version, so null to null or a
        // version-only change raises nothing.
        var contextStereoTypeId = _contextStereoTypeId;
        _contextStereoTypeId = value;
        Validate();
        if (contextStereoTypeId == null && _contextStereoTypeId != null || contextStereoTypeId != null && !contextStereoTypeId.EqualsIgnoreVersion(_contextStereoTypeId))
          FirePropertyChanged(nameof (ContextStereoTypeId));
      }
    }

    private void ValidateContextStereoTypeId()
    {
      string error = null;
      SetValidationError("ContextStereoTypeId", error);
    }

    private void ValidateOpenTemplate()
    {
      string error = null;
      SetValidationError("OpenTemplate", error);
    }

    public string ContextStereoTypeName
    {
      get => _contextStereoTypeName;
      // Does not revalidate, and equal values are ignored.
      internal set
      {
        if (!(_contextStereoTypeName != value))
          return;

        _contextStereoTypeName = value;
        FirePropertyChanged(nameof (ContextStereoTypeName));
      }
    }

    public string NewlySelectedContextStereoTypeName
    {
      get => _newlySelectedContextStereoTypeName;
      // There is no equality check, and only DisplayedContextStereoTypeName is announced, because
      // that is the value the selection changes.
      set
      {
        _newlySelectedContextStereoTypeName = value;
        FirePropertyChanged(nameof (DisplayedContextStereoTypeName));
      }
    }

    /// <summary>
    /// A pending selection overrides the stored name. With stored "A" and selected "B" this gives
    /// "B"; setting the selection back to null shows "A" again.
    /// </summary>
    public string DisplayedContextStereoTypeName => _newlySelectedContextStereoTypeName ?? _contextStereoTypeName;

    private void ValidateContextStereoTypeName()
    {
      string error = null;
      SetValidationError("ContextStereoTypeName", error);
    }

    private void ValidateNewlySelectedContextStereoTypeName()
    {
      string error = null;
      SetValidationError("NewlySelectedContextStereoTypeName", error);
    }

    public string TemplateContent
    {
      get => _templateContent;
      // Changes only notify; no validation runs.
      internal set
      {
        if (!(_templateContent != value))
          return;
        _templateContent = value;
        FirePropertyChanged("TemplateContent");
      }
    }

    private void ValidateTemplateContent()
    {
      string error = null;
      SetValidationError("TemplateContent", error);
    }

    public string DataFormat
    {
      get => _dataFormat;
      set
      {
        if (!(_dataFormat != value))
          return;
        _dataFormat = value;
        Validate();
        FirePropertyChanged(nameof (DataFormat));
      }
    }

    private void ValidateDataFormat()
    {
      string error = null;
      SetValidationError("DataFormat", error);
    }

    public string TabPositionSettings
    {
      get => _tabPositionSettings;
      set
      {
        if (!(_tabPositionSettings != value))
          return;
        _tabPositionSettings = value;
        Validate();
        FirePropertyChanged(nameof (TabPositionSettings));
      }
    }

    private void ValidateTabPositionSettings()
    {
      string error = null;
      SetValidationError("TabPositionSettings", error);
    }

    /// <summary>
    /// Unlike Name or DataFormat, this setter does not call Validate.
    /// </summary>
    public bool IsReadOnly
    {
      get => _isReadOnly;
      set
      {
        if (_isReadOnly == value)
          return;
        _isReadOnly = value;
        FirePropertyChanged(nameof (IsReadOnly));
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }
  }
}
