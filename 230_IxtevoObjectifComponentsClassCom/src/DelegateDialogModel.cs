/*
 * Backs a dialog for editing a delegate. It loads name, note, language, signature, tab settings
 * and the element and type-selection child models from a DelegateDialogData, validates them and
 * writes them back. Every setter except IsReadOnly reruns the whole Validate pass before it raises
 * PropertyChanged, so the errors always match the current set of fields. A DeclarationOfDelegate
 * is built lazily from the assigned language, the selected types' technical names, Name and
 * Signature, and CopyToViewData takes the written name and signature from it. CopyFromViewData
 * drops the cached declaration, so the next read rebuilds it from the newly loaded values.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof(DelegateDialogData))]
    public class DelegateDialogModel : ValidatingViewModel
    {
        #region Construction and Destruction

        public DelegateDialogModel()
        {
        }

        #endregion Construction and Destruction

        /// <summary>
        /// Marks the dialog dirty only when the cached declaration's SemanticName or
        /// DeclarationAsString changes, and ignores any other property name. It is subscribed once
        /// for each declaration that the Declaration getter builds.
        /// </summary>
        private void DeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SemanticName" || e.PropertyName == "DeclarationAsString")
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
                // Calls the full Validate rather than only ValidateName, so one edit refreshes the
                // error of every property before the change notification goes out.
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

        private ElementViewModel _element;
        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Re-parents a non-null element to this dialog. A null element skips that step,
                // and ValidateElement then reports the missing stereotype.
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

        #endregion Properties

        #region Validation

        /// <summary>
        /// Runs each per-property check in a fixed order. Only Name and Element can produce an
        /// error; the other six always pass null and so clear their entry.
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
        }

        private void ValidateName()
        {
            string error = null;

            // IsNullOrEmpty rejects both null and "", but a name made only of spaces, such as " ",
            // passes.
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

            // An element that exists but has a null StereoTypeId fails with the same message as
            // having no element at all.
            if (_element == null || _element.StereoTypeId == null)
            {
                error = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError(nameof(Element), error);
        }

        #endregion Validation

        /// <summary>
        /// Appends the element and then the type selection after the children that the base class
        /// reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_element);
            children.Add(_typeSelection);

            return children;
        }

        /// <summary>
        /// Sets the backing fields for Element and TypeSelection directly, bypassing their setters,
        /// so no Validate pass or change notification runs while children are still being attached.
        /// Any other property name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;	// Assigning property directly to avoid validation too early
            }
            else if (propertyName == "TypeSelection")
            {
                _typeSelection = (TypeSelectionViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child, whichever branch took it, is re-parented to this dialog.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads through the public setters, so each assignment runs Validate and raises
        /// PropertyChanged on a partly filled model. The state is complete only after
        /// TypeSelection, the last one. Child models come from ViewModelFactory.GetOrCreate with
        /// this dialog as owner, or are null when the data holds none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DelegateDialogData delegateDialogData = (DelegateDialogData)viewData;
            Name = delegateDialogData.Name;
            AssignedLanguage = delegateDialogData.AssignedLanguage;
            Signature = delegateDialogData.Signature;
            Note = delegateDialogData.Note;
            TabPositionSettings = delegateDialogData.TabPositionSettings;
            Element = delegateDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, delegateDialogData.Element) : null;
            TypeSelection = delegateDialogData.TypeSelection != null ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, delegateDialogData.TypeSelection) : null;
            // Dont set	Declaration here, because it's not contained in ViewData - It has to be copied To ViewData
            declaration = null;
        }

        /// <summary>
        /// Name is written twice, and the later value from Declaration.SemanticName is the one that
        /// stays. Reading Declaration builds the declaration from the current Name and Signature if
        /// none is cached.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DelegateDialogData delegateDialogData = (DelegateDialogData)viewData;
            delegateDialogData.Name = this.Name;
            delegateDialogData.Note = this.Note;
            // GetViewData turns the child model back into its ElementViewData. A null Element
            // writes null.
            delegateDialogData.Element = this.Element != null ? this.Element.GetViewData<ElementViewData>() : null;
            delegateDialogData.TabPositionSettings = this.TabPositionSettings;
            delegateDialogData.Name = Declaration.SemanticName;
            delegateDialogData.Signature = Declaration.DeclarationAsString;
            delegateDialogData.AssignedLanguage = AssignedLanguage;
        }

        /// <summary>
        /// Yields at most one id: this dialog's own EntityId, or nothing when it is null.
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
        /// Follows the Element pattern of re-parent, validate, notify. Changing it after
        /// Declaration has been built does not change the cached declaration's type identifiers.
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
        /// Cache for the Declaration property. Null means it is rebuilt on the next read, and
        /// CopyFromViewData forces that.
        /// </summary>
        Declaration declaration;
        /// <summary> Property accessor for the declaration </summary>
        /// <value> The Value of the declaration </value>
        public Declaration Declaration
        {
            get
            {
                if (declaration == null)
                {
                    ILanguage language = LC.GetLanguage(AssignedLanguage);
                    IList<string> usedTypeIdentifiers = new List<string>();

                    // Example: two selected types with TechnicalName A and B give the list [A, B].
                    // With no TypeSelection or no Types the list stays empty.
                    if (TypeSelection != null && TypeSelection.Types != null)
                    {
                        foreach (TypeSelectionTypeViewModel typeSelectionType in TypeSelection.Types)
                        {
                            usedTypeIdentifiers.Add(typeSelectionType.TechnicalName);
                        }
                    }

                    declaration = new DeclarationOfDelegate(language, usedTypeIdentifiers);
                    // Name and Signature are copied in only here, so later edits to them do not
                    // reach a declaration that is already built until the cache is reset.
                    declaration.SemanticName = this.Name;
                    declaration.DeclarationAsString = this.Signature;
                    // The field is already set, so this.Declaration returns the same instance
                    // without re-entering the build branch.
                    this.Declaration.PropertyChanged += new PropertyChangedEventHandler(DeclarationPropertyChanged);
                }
                return declaration;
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
            // Unlike the other setters, this one raises PropertyChanged without calling Validate.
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
        //---------------------------------------------------------------------------
    }
}
