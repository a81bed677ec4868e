/*
 * View model behind a document dialog: it holds the document name, template, content and data
 * format, context element and stereotype details, and five child view models. State arrives
 * through CopyFromViewData, which assigns through the property setters, so each assignment can
 * re-run validation and raise change notifications; CopyToViewData writes only part of that state
 * back. Validate recomputes every validation entry at once, and only the name check can produce a
 * message. Pending "newly selected" names overlay the loaded context names for display until the
 * next load clears them. The dialog's custom size comes from the DialogSettings child.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.IO;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// Binds this view model to DocumentDialogData; both copy methods cast the incoming ViewData to
    /// that type, so view data of any other type throws InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(DocumentDialogData))]
    public class DocumentDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private string _name;
        private EntityId _documentTemplateId;
        /// <summary>
        /// Pending selection that overrides _contextElementName for display only; CopyFromViewData
        /// resets it to null.
        /// </summary>
        private string _newlySelectedContextElementName;
        private string _documentTemplateName;
        private string _content;
        private string _documentTemplateContextStereoTypeName;
        private string _contextElementName;
        private EntityId _contextElementId;
        private string _dataFormat;
        private string _contextStereoTypeName;
        private EntityId _contextStereoTypeId;
        /// <summary>
        /// One of the five child view models; they are set through their properties or AddChild and
        /// are listed by GetChildren.
        /// </summary>
        private ElementStateViewModel _element;
        private string _tabPositionSettings;
        private ElementVariationViewModel _elementVariationView;
        private ElementVariationConfigurationViewModel _elementVariationConfigurationView;
        private bool _isReadOnly;
        private string _newlySelectedContextStereoTypeName;
        private string _contextStereoTypeObjectifType;
        private string _contextStereoTypeHierarchicalId;
        private string _contextElementStereoTypeName;
        private EntityId _contextElementStereoTypeId;
        private string _contextElementStereoTypeHierarchy;
        private DialogSettingsViewModel _dialogSettings;
        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        public Action<ViewModel> ProcessResultAction { get; set; }

        public DocumentDialogModel()
        {
        }

        /// <summary>
        /// The setter does nothing when the value is equal by string ==; otherwise it stores the
        /// value and calls Validate before raising the change event, so the validation error is
        /// already up to date when listeners run.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The new id is always stored and validated, but the change event fires only when the
        /// entity identity changes: null to non-null, or a non-null old id that EqualsIgnoreVersion
        /// rejects. Another version of the same entity replaces the stored id without an event, and
        /// null replacing null raises none either.
        /// </summary>
        public EntityId DocumentTemplateId
        {
            get { return _documentTemplateId; }
            set
            {
                var oldValue = _documentTemplateId;
               _documentTemplateId = value;
               Validate();
                if (oldValue == null && _documentTemplateId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_documentTemplateId))
                {
                    FirePropertyChanged(nameof(DocumentTemplateId));
                }
            }
        }

        /// <summary>
        /// Runs all 25 per-property checks in a fixed order. Each check calls SetValidationError
        /// with a message or with null, so every call rewrites the whole error set. Any setter that
        /// calls this refreshes every entry, not only its own property's entry.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateDocumentTemplateId();
            ValidateDocumentTemplateName();
            ValidateNewlySelectedContextElementName();
            ValidateContent();
            ValidateDocumentTemplateContextStereoTypeName();
            ValidateDataFormat();
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateElementVariationView();
            ValidateElementVariationConfigurationView();
            ValidateIsReadOnly();
            ValidateContextStereoTypeObjectifType();
            ValidateContextStereoTypeHierarchicalId();
            ValidateNewlySelectedContextStereoTypeName();
            ValidateContextElementStereoTypeName();
            ValidateContextElementStereoTypeId();
            ValidateContextElementStereoTypeHierarchy();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
            ValidateProcessResultAction();
        }

        /// <summary>
        /// Two failure cases. A null or empty name yields the localized empty-name message.
        /// Otherwise, any character from Path.GetInvalidFileNameChars yields the invalid-character
        /// message with the name inserted at {0}: "Q1/Report" fails because '/' is in that set,
        /// while "Q1 Report" passes and sets a null message.
        /// </summary>
        private void ValidateName()
        {
            string message = null;
            if (string.IsNullOrEmpty(_name))
            {
                message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            else if (_name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                message = string.Format(LocalizationService.Localize("CoreComponent_Validation_NameContainsInvalidCharacters"), _name);
            }
            SetValidationError("Name", message);
        }

        /// <summary>
        /// Always passes null, so this entry never holds an error. Most other per-property checks
        /// below follow the same pattern.
        /// </summary>
        private void ValidateDocumentTemplateId()
        {
            string message = null;
            SetValidationError("DocumentTemplateId", message);
        }

        /// <summary>
        /// Appends the five child fields to the base list without checking them, so the returned
        /// list can contain null entries when a child is unset.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_elementVariationView);
            children.Add(_elementVariationConfigurationView);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);
            return children;
        }

        /// <summary>
        /// Routes a child by its property name, which must match exactly. A matching name with the
        /// wrong child type throws on the cast, and any other name goes to the base class. The
        /// fields are assigned directly, so no Validate call or change event happens here, but
        /// every child, recognized or not, gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "ElementVariationView")
            {
                _elementVariationView = (ElementVariationViewModel)childViewModel;
            }
            else if (propertyName == "ElementVariationConfigurationView")
            {
                _elementVariationConfigurationView = (ElementVariationConfigurationViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its setter, so Validate runs many times during one load,
        /// and change events fire only for values that actually differ. A child is obtained from
        /// ViewModelFactory with this model as owner when its data exists, and set to null
        /// otherwise.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (DocumentDialogData)viewData;
            Name = typedData.Name;
            DocumentTemplateId = typedData.DocumentTemplateId;
            DocumentTemplateName = typedData.DocumentTemplateName;
            Content = typedData.Content;
            DocumentTemplateContextStereoTypeName = typedData.DocumentTemplateContextStereoTypeName;
            DataFormat = typedData.DataFormat;
            ContextElementName = typedData.ContextElementName;
            ContextElementId = typedData.ContextElementId;
            ContextStereoTypeName = typedData.ContextStereoTypeName;
            ContextStereoTypeId = typedData.ContextStereoTypeId;
            TabPositionSettings = typedData.TabPositionSettings;
            ContextStereoTypeObjectifType = typedData.ContextStereoTypeObjectifType;
            ContextStereoTypeHierarchicalId = typedData.ContextStereoTypeHierarchicalId;
            ContextElementStereoTypeName = typedData.ContextElementStereoTypeName;
            ContextElementStereoTypeId = typedData.ContextElementStereoTypeId;
            ContextElementStereoTypeHierarchy = typedData.ContextElementStereoTypeHierarchy;
            Element = typedData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, typedData.Element) : null;
            ElementVariationView = typedData.ElementVariationView != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, typedData.ElementVariationView) : null;
            ElementVariationConfigurationView = typedData.ElementVariationConfigurationView != null ? ViewModelFactory.GetOrCreate<ElementVariationConfigurationViewModel>(this, typedData.ElementVariationConfigurationView) : null;
            DialogSettings = typedData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, typedData.DialogSettings) : null;
            ElementDialogHistoryView = typedData.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, typedData.ElementDialogHistoryView) : null;
            // The pending selections are cleared only after the context names are loaded, so each
            // Displayed* property falls back to the freshly loaded name.
            NewlySelectedContextStereoTypeName = null;
            NewlySelectedContextElementName = null;
        }

        /// <summary>
        /// Writes back only the name, content, format, the two context ids, tab settings, template
        /// id and four children. The remaining names, ids and ElementDialogHistoryView are not
        /// written here. Each child is converted through GetViewData, and a null child becomes null
        /// data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedData = (DocumentDialogData)viewData;
            typedData.Name = Name;
            typedData.Content = Content;
            typedData.DataFormat = DataFormat;
            typedData.ContextElementId = ContextElementId;
            typedData.ContextStereoTypeId = ContextStereoTypeId;
            typedData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            typedData.ElementVariationView = ElementVariationView != null ? ElementVariationView.GetViewData<ElementVariationViewData>() : null;
            typedData.ElementVariationConfigurationView = ElementVariationConfigurationView != null ? ElementVariationConfigurationView.GetViewData<ElementVariationConfigurationViewData>() : null;
            typedData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            typedData.TabPositionSettings = TabPositionSettings;
            typedData.DocumentTemplateId = DocumentTemplateId;
        }

        /// <summary>
        /// A lazy iterator that yields, in order, this model's EntityId, the template id, the
        /// context element id, the context stereotype id and the context element stereotype id,
        /// skipping nulls. If all are null the sequence is empty, and duplicate ids are not
        /// removed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DocumentTemplateId != null)
            {
                yield return DocumentTemplateId;
            }
            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
            if (ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }
        }

        private void ValidateDocumentTemplateName()
        {
            string message = null;
            SetValidationError("DocumentTemplateName", message);
        }

        /// <summary>
        /// Unlike most setters, it has no equality check and no Validate call, and it raises the
        /// event for DisplayedContextElementName instead of its own name, because the displayed
        /// value is what depends on it.
        /// </summary>
        public string NewlySelectedContextElementName
        {
            get { return _newlySelectedContextElementName; }
            set
            {
                _newlySelectedContextElementName = value;
                FirePropertyChanged(nameof(DisplayedContextElementName));
            }
        }

        /// <summary>
        /// The ?? operator prefers the pending selection. With a loaded name of "Plant A" and no
        /// selection, this returns "Plant A"; after selecting "Plant B" it returns "Plant B". An
        /// empty string counts as a selection because it is not null.
        /// </summary>
        public string DisplayedContextElementName
        {
            get { return _newlySelectedContextElementName ?? _contextElementName; }
        }

        public string DocumentTemplateName
        {
            get { return _documentTemplateName; }
            set
            {
                if (_documentTemplateName != value)
                {
                    _ = _documentTemplateName;
                    _documentTemplateName = value;
                    Validate();
                    FirePropertyChanged(nameof(DocumentTemplateName));
                }
            }
        }

        private void ValidateNewlySelectedContextElementName()
        {
            string message = null;
            SetValidationError(nameof(NewlySelectedContextElementName), message);
        }

        /// <summary>
        /// The internal setter limits writes to the same assembly. It raises a change event only on
        /// a real change and does not re-run validation.
        /// </summary>
        public string Content
        {
            get { return _content; }
            internal set
            {
                if (_content != value)
                {
                    _content = value;
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        private void ValidateContent()
        {
            string message = null;
            SetValidationError("Content", message);
        }

        public string DocumentTemplateContextStereoTypeName
        {
            get { return _documentTemplateContextStereoTypeName; }
            set
            {
                if (_documentTemplateContextStereoTypeName != value)
                {
                    _ = _documentTemplateContextStereoTypeName;
                    _documentTemplateContextStereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(DocumentTemplateContextStereoTypeName));
                }
            }
        }

        private void ValidateDocumentTemplateContextStereoTypeName()
        {
            string message = null;
            SetValidationError("DocumentTemplateContextStereoTypeName", message);
        }

        /// <summary>
        /// Also internal and without validation. It raises only its own change event.
        /// </summary>
        public string ContextElementName
        {
            get { return _contextElementName; }
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged(nameof(ContextElementName));
                }
            }
        }

        /// <summary>
        /// Same identity rule as DocumentTemplateId: always stored and validated, but a change
        /// event fires only when EqualsIgnoreVersion reports a different entity or the value goes
        /// from null to non-null.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                var oldValue = _contextElementId;
               _contextElementId = value;
               Validate();
                if (oldValue == null && _contextElementId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        private void ValidateContextElementName()
        {
            string message = null;
            SetValidationError("ContextElementName", message);
        }

        public string DataFormat
        {
            get { return _dataFormat; }
            set
            {
                if (_dataFormat != value)
                {
                    _ = _dataFormat;
                    _dataFormat = value;
                    Validate();
                    FirePropertyChanged(nameof(DataFormat));
                }
            }
        }

        private void ValidateContextElementId()
        {
            string message = null;
            SetValidationError("ContextElementId", message);
        }

        private void ValidateDataFormat()
        {
            string message = null;
            SetValidationError("DataFormat", message);
        }

        private void ValidateElement()
        {
            string message = null;
            SetValidationError("Element", message);
        }

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged(nameof(ContextStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Acts only when the != check sees a different value. A non-null child is attached to this
        /// model as parent before validation and the change event; null is accepted and simply
        /// clears the child.
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        private void ValidateContextStereoTypeName()
        {
            string message = null;
            SetValidationError("ContextStereoTypeName", message);
        }

        /// <summary>
        /// Follows the same store, validate, then version-insensitive notify sequence as the other
        /// entity id setters.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                var oldValue = _contextStereoTypeId;
               _contextStereoTypeId = value;
               Validate();
                if (oldValue == null && _contextStereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged(nameof(ContextStereoTypeId));
                }
            }
        }

        private void ValidateContextStereoTypeId()
        {
            string message = null;
            SetValidationError("ContextStereoTypeId", message);
        }

        /// <summary>
        /// A plain string passed through unchanged in both copy methods. Its format is not
        /// interpreted here.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _ = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string message = null;
            SetValidationError("TabPositionSettings", message);
        }

        /// <summary>
        /// Same attach-then-validate-then-notify sequence as Element. The parent link is set only
        /// for a non-null value.
        /// </summary>
        public ElementVariationViewModel ElementVariationView
        {
            get { return _elementVariationView; }
            set
            {
                if (_elementVariationView != value)
                {
                    _elementVariationView = value;
                    if (_elementVariationView != null)
                    {
                        _elementVariationView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ElementVariationView));
                }
            }
        }

        private void ValidateElementVariationView()
        {
            string message = null;
            SetValidationError("ElementVariationView", message);
        }

        /// <summary>
        /// Same sequence as the other child setters: parent link for non-null values, then
        /// Validate, then the change event.
        /// </summary>
        public ElementVariationConfigurationViewModel ElementVariationConfigurationView
        {
            get { return _elementVariationConfigurationView; }
            set
            {
                if (_elementVariationConfigurationView != value)
                {
                    _elementVariationConfigurationView = value;
                    if (_elementVariationConfigurationView != null)
                    {
                        _elementVariationConfigurationView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ElementVariationConfigurationView));
                }
            }
        }

        private void ValidateElementVariationConfigurationView()
        {
            string message = null;
            SetValidationError("ElementVariationConfigurationView", message);
        }

        /// <summary>
        /// Raises a change event only on a real change and never validates. Neither copy method
        /// reads or writes this flag.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError("IsReadOnly", message);
        }

        /// <summary>
        /// Like NewlySelectedContextElementName, it always stores the value and notifies
        /// DisplayedContextStereoTypeName, whatever the old value was.
        /// </summary>
        public string NewlySelectedContextStereoTypeName
        {
            get { return _newlySelectedContextStereoTypeName; }
            set
            {
                _newlySelectedContextStereoTypeName = value;
                FirePropertyChanged(nameof(DisplayedContextStereoTypeName));
            }
        }

        /// <summary>
        /// Returns the pending stereotype selection when non-null, otherwise the loaded
        /// ContextStereoTypeName.
        /// </summary>
        public string DisplayedContextStereoTypeName
        {
            get { return _newlySelectedContextStereoTypeName ?? _contextStereoTypeName; }
        }

        public string ContextStereoTypeObjectifType
        {
            get { return _contextStereoTypeObjectifType; }
            set
            {
                if (_contextStereoTypeObjectifType != value)
                {
                    _ = _contextStereoTypeObjectifType;
                    _contextStereoTypeObjectifType = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextStereoTypeObjectifType));
                }
            }
        }

        private void ValidateContextHierarchicalSuperStereotypeId()
        {
            string message = null;
            SetValidationError("ContextHierarchicalSuperStereotypeId", message);
        }

        private void ValidateContextStereoTypeObjectifType()
        {
            string message = null;
            SetValidationError("ContextStereoTypeObjectifType", message);
        }

        /// <summary>
        /// A string identifier with the standard equality check, then Validate, then the change
        /// event.
        /// </summary>
        public string ContextStereoTypeHierarchicalId
        {
            get { return _contextStereoTypeHierarchicalId; }
            set
            {
                if (_contextStereoTypeHierarchicalId != value)
                {
                    _ = _contextStereoTypeHierarchicalId;
                    _contextStereoTypeHierarchicalId = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextStereoTypeHierarchicalId));
                }
            }
        }

        private void ValidateContextStereoTypeHierarchicalId()
        {
            string message = null;
            SetValidationError("ContextStereoTypeHierarchicalId", message);
        }

        private void ValidateNewlySelectedContextStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(NewlySelectedContextStereoTypeName), message);
        }

        /// <summary>
        /// Internal setter with equality check and change event but no validation call.
        /// </summary>
        public string ContextElementStereoTypeName
        {
            get { return _contextElementStereoTypeName; }
            internal set
            {
                if (_contextElementStereoTypeName != value)
                {
                    _contextElementStereoTypeName = value;
                    FirePropertyChanged(nameof(ContextElementStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Internal setter. It raises its change event under the same version-insensitive identity
        /// rule as the other ids, and it is one of the ids reported by GetObservedEntityIds.
        /// </summary>
        public EntityId ContextElementStereoTypeId
        {
            get { return _contextElementStereoTypeId; }
            internal set
            {
                var oldValue = _contextElementStereoTypeId;
                _contextElementStereoTypeId = value;

                if (oldValue == null && _contextElementStereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementStereoTypeId))
                {
                    FirePropertyChanged(nameof(ContextElementStereoTypeId));
                }
            }
        }

        private void ValidateContextElementStereoTypeName()
        {
            string message = null;
            SetValidationError("ContextElementStereoTypeName", message);
        }

        private void ValidateContextElementStereoTypeId()
        {
            string message = null;
            SetValidationError("ContextElementStereoTypeId", message);
        }

        /// <summary>
        /// Standard string setter: equality check, Validate, then the change event.
        /// </summary>
        public string ContextElementStereoTypeHierarchy
        {
            get { return _contextElementStereoTypeHierarchy; }
            set
            {
                if (_contextElementStereoTypeHierarchy != value)
                {
                    _ = _contextElementStereoTypeHierarchy;
                    _contextElementStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(ContextElementStereoTypeHierarchy));
                }
            }
        }

        private void ValidateContextElementStereoTypeHierarchy()
        {
            string message = null;
            SetValidationError("ContextElementStereoTypeHierarchy", message);
        }

        /// <summary>
        /// Supplies the size values read by GetCustomWidth and GetCustomHeight. Same attach,
        /// validate and notify sequence as the other children.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string message = null;
            SetValidationError(nameof(DialogSettings), message);
        }

        /// <summary>
        /// Returns DialogSettings.Width when settings exist and the width is non-zero, otherwise 0.
        /// Width 800 gives 800; no settings or a width of 0 both give 0, so callers cannot tell
        /// those two cases apart. Non-zero values, including negatives, pass through unchanged.
        /// </summary>
        public long GetCustomWidth()
        {
            if (_dialogSettings != null && _dialogSettings.Width != 0)
            {
                return _dialogSettings.Width;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Mirrors GetCustomWidth for Height: missing settings and a height of 0 both produce 0.
        /// </summary>
        public long GetCustomHeight()
        {
            if (_dialogSettings != null && _dialogSettings.Height != 0)
            {
                return _dialogSettings.Height;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The private setter means that within this code the child is assigned only by
        /// CopyFromViewData or AddChild. CopyToViewData does not write this child back.
        /// </summary>
        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ElementDialogHistoryView));
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            string message = null;
            SetValidationError("ElementDialogHistoryView", message);
        }

        /// <summary>
        /// Always clears the entry for ProcessResultAction. The callback itself is never checked.
        /// </summary>
        private void ValidateProcessResultAction()
        {
            string message = null;
            SetValidationError("ProcessResultAction", message);
        }
    }

}
