/*
 * Holds the editable part of a verify-use-case relationship dialog: note, name, tab position
 * settings, an ElementViewModel child and a read-only flag. The string and Element setters store a
 * changed value, run Validate over all five properties, then call FirePropertyChanged; the
 * IsReadOnly setter only notifies. CopyFromViewData fills the three strings and the child,
 * building or reusing the child through ViewModelFactory with this as parent. CopyToViewData sends
 * the same four values back. IsReadOnly is copied in neither direction, so it keeps whatever value
 * its setter last received.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels {
    [ViewModel( typeof( TestCaseVerifyUseCaseRshpDialogData ) )]
    public class TestCaseVerifyUseCaseRshpDialogModel : ValidatingViewModel {

        private string _note;
        public string Note { 
            get {
                return _note;
            }
            set {
                // String value comparison: an equal string skips both Validate and the event.
                // Validate runs before FirePropertyChanged, so the new text has been validated
                // when the change is announced.
                if (_note != value) {
                     _note = value;
                     Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        private string _name;
        public string Name { 
            get {
                return _name;
            }
            set {
                if (_name != value) {
                     _name = value;
                     Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _tabPositionSettings;
        public string TabPositionSettings { 
            get {
                return _tabPositionSettings;
            }
            set {
                if (_tabPositionSettings != value) {
                     _tabPositionSettings = value;
                     Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private ElementViewModel _element;
        public ElementViewModel Element { 
            get {
                return _element;
            }
            set {
                // Reference comparison. A new non-null element gets this as its parent before
                // Validate runs; setting null skips the parent call but still validates and
                // notifies.
                if (_element != value) {
                    _element = value;
                    if (_element != null) {
                        _element.SetParentViewModel( this );
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Five validators run, each passing a null message for its own property, so a Validate
        /// call never records a non-null error for any of them.
        /// </summary>
        protected override void Validate() {
            ValidateNote();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateElement();
            ValidateIsReadOnly();
        }

        private void ValidateNote() {
            const string propertyName = "Note";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateName() {
            const string propertyName = "Name";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateTabPositionSettings() {
            const string propertyName = "TabPositionSettings";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        private void ValidateElement() {
            const string propertyName = "Element";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            // Added even when null, so the returned list may hold a null entry.
            children.Add( _element );
            return children;
        }

        protected override void AddChild( ViewModel childViewModel, String propertyName ) {
            switch (propertyName) {
                case "Element":
                    // Direct field write, so neither Validate nor FirePropertyChanged runs; a
                    // child that is not an ElementViewModel makes the cast throw.
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }
            // Runs for every property name, including those the base class handles, so each added
            // child gets this as its parent; a null child makes this call throw.
            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var typedViewData = (TestCaseVerifyUseCaseRshpDialogData)viewData;
            Note = typedViewData.Note;
            Name = typedViewData.Name;
            TabPositionSettings = typedViewData.TabPositionSettings;
            // Goes through the Element setter, so if GetOrCreate returns the instance already
            // held, nothing is validated or announced.
            Element = typedViewData.Element == null
                ? null
                : ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element);
        }

        /// <summary>
        /// IsReadOnly is not copied out. Only the note, name, tab positions and element return to
        /// the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var typedViewData = (TestCaseVerifyUseCaseRshpDialogData)viewData;
            typedViewData.Note = Note;
            typedViewData.Name = Name;
            typedViewData.TabPositionSettings = TabPositionSettings;
            typedViewData.Element = Element == null
                ? null
                : Element.GetViewData<ElementViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }

        private Boolean _isReadOnly;
        public Boolean IsReadOnly { 
            get {
                return _isReadOnly;
            }
            set {
                // Unlike the other setters, this one never calls Validate, so changing the flag
                // alone does not run ValidateIsReadOnly.
                if (_isReadOnly != value) {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly() {
            const string propertyName = "IsReadOnly";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }
    }
}
