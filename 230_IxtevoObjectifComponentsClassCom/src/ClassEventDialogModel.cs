/*
 * Backs a dialog for an event of a class, keeping simple editable values and two child models, an
 * ElementViewModel and a TypeSelectionViewModel. CopyFromViewData loads everything from
 * ClassEventDialogData and then clears the cached declaration. The Declaration property lazily
 * builds a DeclarationOfEvent from the loaded language, type names, name and signature.
 * CopyToViewData writes the simple values back but takes the saved name and signature from that
 * declaration, so edits made to the declaration are what gets stored. Changes the declaration
 * reports for its name or text mark the dialog dirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof(ClassEventDialogData))]
    public class ClassEventDialogModel : ValidatingViewModel
    {
        #region Fields

        private string _name;
        private string _note;
        private bool _hasAddRemoveCode;
        private string _assignedLanguage;
        private string _signature;
        private ElementViewModel _element;

        #region Declaration fields

        /// <summary>
        /// language is rewritten each time the Declaration getter rebuilds declaration; declaration
        /// is null until first read and is reset to null by CopyFromViewData.
        /// </summary>
        private Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.ILanguage language;
        private Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration.Declaration declaration;
        private TypeSelectionViewModel _typeSelection;
        private string _tabPositionSettings;

        #endregion

        private bool _isReadOnly;

        #endregion

        #region Construction and Initializing

        public ClassEventDialogModel()
        {
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // Like the other value setters, a change reruns the whole Validate before raising
                // the change, so editing any one field refreshes the errors of all fields.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        public bool HasAddRemoveCode
        {
            get { return _hasAddRemoveCode; }
            set
            {
                if (_hasAddRemoveCode != value)
                {
                    var oldValue = _hasAddRemoveCode;
                    _hasAddRemoveCode = value;
                    Validate();
                    FirePropertyChanged("HasAddRemoveCode");
                }
            }
        }

        public string AssignedLanguage
        {
            get { return _assignedLanguage; }
            set
            {
                if (_assignedLanguage != value)
                {
                    var oldValue = _assignedLanguage;
                    _assignedLanguage = value;
                    Validate();
                    FirePropertyChanged("AssignedLanguage");
                }
            }
        }

        public string Signature
        {
            get { return _signature; }
            set
            {
                if (_signature != value)
                {
                    var oldValue = _signature;
                    _signature = value;
                    Validate();
                    FirePropertyChanged("Signature");
                }
            }
        }

        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // Compared against the property, which returns the same field. A non-null element
                // is adopted as a child of this dialog before validation and notification.
                if (Element != value)
                {
                    _element = value;
                    if (_element != null)
                        _element.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs every per-property check; only the Name check can produce an error, the others
        /// record null and so clear their property's error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateNote();
            ValidateHasAddRemoveCode();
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

            // Null and empty names both fail, e.g. "" yields the localized
            // GenericDialog_Validation_NameIsEmpty message, while a name made only of spaces
            // passes.
            if (String.IsNullOrEmpty(_name))
            {
                error = Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", error);
        }

        private void ValidateNote()
        {
            string error = null;
            SetValidationError("Note", error);
        }

        private void ValidateHasAddRemoveCode()
        {
            string error = null;
            SetValidationError("HasAddRemoveCode", error);
        }

        private void ValidateAssignedLanguage()
        {
            string error = null;
            SetValidationError("AssignedLanguage", error);
        }

        private void ValidateSignature()
        {
            string error = null;
            SetValidationError("Signature", error);
        }

        private void ValidateElement()
        {
            string error = null;
            SetValidationError("Element", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            // Both child slots are added even when unset, so the returned list can hold null
            // entries.
            result.Add(_element);

            #region add additional interface child properties

            result.Add(_typeSelection);

            #endregion

            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the fields directly rather than through the setters, so attaching a child
            // here runs no validation and raises no property change.
            if (propertyName == "Element")
                _element = (ElementViewModel) childViewModel;

            #region add additional interface child properties

            else if (propertyName == "TypeSelection")
            {
                _typeSelection = (TypeSelectionViewModel) childViewModel;
            }

            #endregion

            else
                base.AddChild(childViewModel, propertyName);

            // Every branch, including names passed to the base class, ends with this dialog
            // becoming the child's parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassEventDialogData) viewData;

            // Values go through the setters, so each changed value revalidates and notifies;
            // unchanged values are skipped by the setters' equality check.
            Name = data.Name;
            AssignedLanguage = data.AssignedLanguage;
            Signature = data.Signature;

            Note = data.Note;
            HasAddRemoveCode = data.HasAddRemoveCode;

            #region add additional interface dialog model properties

            TabPositionSettings = data.TabPositionSettings;

            #endregion

            // Child models come from ViewModelFactory.GetOrCreate for this parent, or are set to
            // null when the view data has none.
            Element = data.Element != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element)
                : null;

            #region add additional interface child properties for view data

            TypeSelection = data.TypeSelection != null
                ? ViewModelFactory.GetOrCreate<TypeSelectionViewModel>(this, data.TypeSelection)
                : null;

            #endregion

            #region add additional interface updates

            // Must stay after the assignments above: clearing the cache last makes the next
            // Declaration read rebuild it from the freshly loaded AssignedLanguage, TypeSelection,
            // Name and Signature.
            declaration = null;

            #endregion
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ClassEventDialogData) viewData;

            // This Name is overwritten further down by the declaration's SemanticName, so the
            // declaration decides the saved name.
            data.Name = Name;
            data.Note = Note;
            data.HasAddRemoveCode = HasAddRemoveCode;
            data.Element = Element != null ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;

            #region add additional interface dialog model mappings

            data.TabPositionSettings = TabPositionSettings;

            #endregion

            #region add additional interface declaration mappings

            // Reads through the Declaration property, which rebuilds the declaration if it has
            // not been read since the last load.
            data.Name = Declaration.SemanticName;
            data.Signature = Declaration.DeclarationAsString;
            // AssignedLanguage comes from the property, not from the declaration.
            data.AssignedLanguage = AssignedLanguage;

            #endregion
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region Declaration

        #region Declaration properties

        /// <summary>
        /// When declaration is null the getter creates a DeclarationOfEvent for the language
        /// returned for AssignedLanguage and the list of technical type names, seeds it with Name
        /// and Signature and subscribes to its changes. Later reads return the cached instance, so
        /// setter changes to Name, Signature, AssignedLanguage or TypeSelection after the first
        /// read do not reach it until CopyFromViewData clears the cache.
        /// </summary>
        public Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration.Declaration Declaration
        {
            get
            {
                if (declaration == null)
                {
                    language =
                        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.LC.GetLanguage(AssignedLanguage);
                    // A missing TypeSelection or Types leaves this list empty; with types whose
                    // technical names are A and B it becomes [A, B], in the order Types yields
                    // them.
                    IList<string> typeSelection = new List<string>();
                    if (TypeSelection != null && TypeSelection.Types != null)
                    {
                        foreach (var t in TypeSelection.Types)
                        {
                            typeSelection.Add(t.TechnicalName);
                        }
                    }

                    declaration = new Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration.DeclarationOfEvent(language, typeSelection);
                    declaration.SemanticName = Name;
                    declaration.DeclarationAsString = Signature;

                    // Reads back through the property, which at this point returns the field just
                    // assigned, so no second declaration is built.
                    Declaration.PropertyChanged += DeclarationPropertyChanged;
                }

                return declaration;
            }
        }

        private void DeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only edits to the name or the declaration text mark the dialog dirty; the
            // declaration's other notifications are ignored, and nothing here sets IsDirty back to
            // false.
            if (e.PropertyName == "SemanticName" || e.PropertyName == "DeclarationAsString")
            {
                IsDirty = true;
            }
        }

        public Objectif.Components.CoreComponent.CoreViewModels.TypeSelectionViewModel TypeSelection
        {
            get { return _typeSelection; }
            set
            {
                if (_typeSelection != value)
                {
                    _typeSelection = value;

                    if (_typeSelection != null)
                        _typeSelection.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("TypeSelection");
                }
            }
        }

        #endregion

        private void ValidateTypeSelection()
        {
            string error = null;
            SetValidationError("TypeSelection", error);
        }


        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;
            SetValidationError("TabPositionSettings", error);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Unlike the other setters this one does not call Validate; it only raises the
                // change when the value differs.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

        #endregion
    }
}
