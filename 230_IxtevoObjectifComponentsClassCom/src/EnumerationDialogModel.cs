/*
 * Backs a dialog for editing an enumeration. It loads name, note, language, signature, tab
 * settings and the type-selection, element-state and dialog-settings child models from an
 * EnumerationDialogData, validates them and writes them back. Most setters rerun the whole
 * Validate pass before they raise PropertyChanged; IsReadOnly only notifies, and LorveRixTipHidden
 * only stores its value. A DeclarationOfEnumeration is built lazily from the assigned language,
 * the selected types' technical names, Name and Signature, and CopyToViewData takes name and
 * signature from it. GetCustomWidth and GetCustomHeight read the dialog settings and give 0 when
 * none are loaded.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof(EnumerationDialogData))]
    public class EnumerationDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        #region Construction and Destruction

        public EnumerationDialogModel()
        {
        }

        #endregion Construction and Destruction

        /// <summary>
        /// Settable callback that takes a view model. Its validator always reports no error.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        /// <summary>
        /// nameof on the Declaration members keeps this filter tied to those two property names. A
        /// change to any other declaration property leaves IsDirty alone.
        /// </summary>
        private void DeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Declaration.SemanticName) || e.PropertyName == nameof(Declaration.DeclarationAsString))
            {
                IsDirty = true;
            }
        }

        #region Properties

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Each edit reruns all eleven validators before the notification, so the errors
                // for every property stay current.
                if (_name != value) { _name = value; Validate(); FirePropertyChanged(nameof(Name)); }
            }
        }

        private string _note;
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note != value) { _note = value; Validate(); FirePropertyChanged(nameof(Note)); }
            }
        }

        private string _assignedLanguage;
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }
            set
            {
                if (_assignedLanguage != value) { _assignedLanguage = value; Validate(); FirePropertyChanged(nameof(AssignedLanguage)); }
            }
        }

        private string _signature;
        public string Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                if (_signature != value) { _signature = value; Validate(); FirePropertyChanged(nameof(Signature)); }
            }
        }

        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Re-parents a non-null element-state model to this dialog. A null one skips that,
                // and ValidateElement then flags the missing stereotype.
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

        private bool _lorveRixTipHidden;
        public bool LorveRixTipHidden
        {
            get
            {
                return _lorveRixTipHidden;
            }
            // Only stores the value. It raises no PropertyChanged and runs no Validate, unlike the
            // other properties here.
            set
            {
                if (_lorveRixTipHidden != value)
                {
                    _lorveRixTipHidden = value;
                }
            }
        }
        #endregion Properties

        #region Validation

        /// <summary>
        /// Eleven checks in a fixed order. Only Name and Element can fail; the other nine always
        /// pass null and so clear their entry.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateNote();
            ValidateAssignedLanguage();
            ValidateSignature();
            ValidateElement();
            ValidateTypeSelection();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateLorveRixTipHidden();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        private void ValidateName()
        {
            string error = null;

            // Null and "" fail, but a whitespace-only name such as " " passes.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }

            SetValidationError(nameof(Name), error);
        }

        private void ValidateNote()
        {
            string error = null;

            SetValidationError(nameof(Note), error);
        }

        private void ValidateAssignedLanguage()
        {
            string error = null;

            SetValidationError(nameof(AssignedLanguage), error);
        }

        private void ValidateSignature()
        {
            string error = null;

            SetValidationError(nameof(Signature), error);
        }

        private void ValidateElement()
        {
            string error = null;

            // A present element whose StereoTypeId is null fails with the same message as a
            // missing element.
            if (_element == null || _element.StereoTypeId == null)
            {
                error = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError(nameof(Element), error);
        }

        #endregion Validation

        /// <summary>
        /// Adds the type selection, the element and the dialog settings, in that order, after the
        /// base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_typeSelection);
            children.Add(_element);
            children.Add(_dialogSettings);

            return children;
        }

        /// <summary>
        /// Sets the backing fields directly for the three known property names, so no Validate pass
        /// or notification fires while children are still being attached. Other names go to the
        /// base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "TypeSelection")
            {
                _typeSelection = (TypeSelectionViewModel)childViewModel;
            }
            else if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;	// Assigning property directly to avoid validation too early
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child, from any branch, is re-parented to this dialog.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each setter below runs Validate and notifies, so intermediate passes see a partly loaded
        /// model. It is complete only after DialogSettings. Child models come from
        /// ViewModelFactory.GetOrCreate with this dialog as owner, or are null when the data holds
        /// none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            EnumerationDialogData enumerationDialogData = (EnumerationDialogData)viewData;
            Name = enumerationDialogData.Name;
            AssignedLanguage = enumerationDialogData.AssignedLanguage;
            Signature = enumerationDialogData.Signature;
            Note = enumerationDialogData.Note;
            TabPositionSettings = enumerationDialogData.TabPositionSettings;
            TypeSelection = enumerationDialogData.TypeSelection != null ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, enumerationDialogData.TypeSelection) : null;
            Element = enumerationDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, enumerationDialogData.Element) : null;
            DialogSettings = enumerationDialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, enumerationDialogData.DialogSettings) : null;
            // Dont set	Declaration here, because it's not contained in ViewData - It has to be copied To ViewData
            _declaration = null;
        }

        /// <summary>
        /// Name is first taken from the property and then overwritten with
        /// Declaration.SemanticName, so the declaration's value wins. Reading Declaration builds it
        /// if it is not cached.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            EnumerationDialogData enumerationDialogData = (EnumerationDialogData)viewData;
            enumerationDialogData.Name = Name;
            enumerationDialogData.Note = Note;
            enumerationDialogData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            // A null DialogSettings writes null. Otherwise GetViewData turns the child model back
            // into its DialogSettingsViewData.
            enumerationDialogData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            enumerationDialogData.TabPositionSettings = this.TabPositionSettings;
            enumerationDialogData.Name = Declaration.SemanticName;
            enumerationDialogData.Signature = this.Declaration.DeclarationAsString;
            enumerationDialogData.AssignedLanguage = this.AssignedLanguage;
        }

        /// <summary>
        /// Yields this dialog's EntityId when it is set and nothing otherwise, so the sequence has
        /// zero or one item.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        // Gerneric Parts ------------------------------------------------------
        private void ValidateTypeSelection()
        {
            string error = null;

            SetValidationError(nameof(TypeSelection), error);
        }

        /// <summary>
        /// Same pattern as Element. A change after Declaration has been built does not update the
        /// cached declaration's type identifiers.
        /// </summary>
        private TypeSelectionViewModel _typeSelection;
        public TypeSelectionViewModel TypeSelection
        {
            get
            {
                return _typeSelection;
            }
            set
            {
                if (_typeSelection != value)
                {
                    _typeSelection = value;
                    if (_typeSelection != null)
                    {
                        _typeSelection.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(TypeSelection));
                }
            }
        }

        /// <summary>
        /// Null means not built yet. The getter fills it, and CopyFromViewData resets it.
        /// </summary>
        private Declaration _declaration;
        /// <summary> Property accessor for the declaration </summary>
        /// <value> The Value of the declaration </value>
        public Declaration Declaration
        {
            get
            {
                if (_declaration == null)
                {
                    ILanguage language = LC.GetLanguage(AssignedLanguage);
                    IList<string> usedTypeIdentifiers = new List<string>();

                    // Example: selected types with TechnicalName X, Y and Z give the list [X, Y,
                    // Z]. Without TypeSelection or Types the list is empty.
                    if (TypeSelection != null && TypeSelection.Types != null)
                    {
                        foreach (TypeSelectionTypeViewModel typeSelectionType in TypeSelection.Types)
                        {
                            usedTypeIdentifiers.Add(typeSelectionType.TechnicalName);
                        }
                    }

                    _declaration = new DeclarationOfEnumeration(language, usedTypeIdentifiers);
                    // Name and Signature are copied only at build time. Later edits to them do not
                    // reach a cached declaration until CopyFromViewData clears it.
                    _declaration.SemanticName = Name;
                    _declaration.DeclarationAsString = Signature;
                    // _declaration is already assigned, so this.Declaration returns that instance
                    // without rebuilding. One handler is attached for each declaration built.
                    this.Declaration.PropertyChanged += new PropertyChangedEventHandler(DeclarationPropertyChanged);
                }
                return _declaration;
            }
        }

        private string _tabPositionSettings;
        /// <summary>Property accessor for the TabPosistionSettings</summary>
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string error = null;

            SetValidationError(nameof(TabPositionSettings), error);
        }

        private bool _isReadOnly;
        /// <summary>Property accessor for the IsReadOnly</summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            // Raises PropertyChanged but skips Validate, unlike the setters for the other
            // properties.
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
            string error = null;

            SetValidationError(nameof(IsReadOnly), error);
        }

        /// <summary>
        /// Always passes null, so this property never carries an error.
        /// </summary>
        private void ValidateLorveRixTipHidden()
        {
            string error = null;

            SetValidationError(nameof(LorveRixTipHidden), error);
        }
        /// <summary>
        /// Always passes null, so ProcessResultAction never carries an error.
        /// </summary>
        private void ValidateProcessResultAction()
        {
            string error = null;

            SetValidationError(nameof(ProcessResultAction), error);
        }

        private DialogSettingsViewModel _dialogSettings;
        /// <summary>Property accessor for DialogSettings </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            // Re-parents non-null settings, then validates and notifies. GetCustomWidth and
            // GetCustomHeight read the field on every call, so a replacement takes effect at once.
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
            string error = null;

            SetValidationError(nameof(DialogSettings), error);
        }

        /// <summary>
        /// Example: settings with a Width of 800 give 800. With _dialogSettings null the result is
        /// 0.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Reads Height the same way, falling back to 0 when _dialogSettings is null.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        //---------------------------------------------------------------------------
    }
}
