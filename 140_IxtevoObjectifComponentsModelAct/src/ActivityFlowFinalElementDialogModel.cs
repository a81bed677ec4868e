/*
 * Keeps a dialog's editable Note, Name and nested Element in step with an
 * ActivityFlowFinalElementDialogData. CopyFromViewData fills the model through its property
 * setters. CopyToViewData writes the values back, and the element is turned into ElementViewData
 * on the way out. Every setter that sees a changed value runs Validate and then raises a
 * property-changed event. The nested element is attached to this model as its child, so the model
 * must be its parent once it is assigned.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
        using System.Collections.Generic;
        using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
        using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
        using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The attribute links this model to ActivityFlowFinalElementDialogData, the type that both
    /// copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(ActivityFlowFinalElementDialogData))]
    public class ActivityFlowFinalElementDialogModel : ValidatingViewModel {
        private string _note;
        private string _name;
        private ElementViewModel _element;

        public ActivityFlowFinalElementDialogModel() {
        }

        #region Properties

        public string Note {
            get {
                return _note;
            }
            set {
                // Assigning the same string again does nothing: Validate does not run and no event
                // is raised.
                if( _note != value ) {
                    var oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged( "Note" );
                }
            }
        }

        public string Name {
            get {
                return _name;
            }
            set {
                if( _name != value ) {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                }
            }
        }

        public ElementViewModel Element {
            get {
                return _element;
            }
            set {
                // The check compares references. A new element is made a child of this dialog
                // before validation and notification. Assigning null only clears the field.
                if( _element != value ) {
                    _element = value;
                    if( _element != null ) {
                        _element.SetParentViewModel( this );
                    }

                    Validate();
                    FirePropertyChanged( "Element" );
                }
            }
        }

        #endregion

        /// <summary>
        /// Any property change runs all three validators, so the error state of every property is
        /// refreshed together. Each validator passes a null error for its own property name.
        /// </summary>
        protected override void Validate() {
            ValidateNote();
            ValidateName();
            ValidateElement();
        }

        private void ValidateNote() {
            string validationError = null;
            SetValidationError( "Note", validationError );
        }

        private void ValidateName() {
            string validationError = null;
            SetValidationError( "Name", validationError );
        }

        private void ValidateElement() {
            string validationError = null;
            SetValidationError( "Element", validationError );
        }

        /// <summary>
        /// The element field is added to the base list as it is, so the list holds a null entry
        /// when no element is set.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.Add( _element );
            return children;
        }

        /// <summary>
        /// An "Element" child goes straight into the field and skips the setter, so Validate does
        /// not run and no change event is raised. Other names go to the base class. In both cases
        /// the child's parent becomes this model.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName ) {
            if( propertyName == "Element" ) {
                _element = ( ElementViewModel )childViewModel;
            }
            else {
                base.AddChild( childViewModel, propertyName );
            }
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Values are assigned through the setters, so each changed value is validated and
        /// announced. A non-null nested element is obtained from ViewModelFactory.GetOrCreate, with
        /// this model passed in as the first argument.
        /// </summary>
        protected override void CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            ActivityFlowFinalElementDialogData viewDataCasted = ( ActivityFlowFinalElementDialogData )viewData;
            Note = viewDataCasted.Note;
            Name = viewDataCasted.Name;
            Element = viewDataCasted.Element!= null ? ViewModelFactory.GetOrCreate<ElementViewModel>( this, viewDataCasted.Element ): null;
        }

        protected override void CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            ActivityFlowFinalElementDialogData viewDataCasted = ( ActivityFlowFinalElementDialogData )viewData;
            viewDataCasted.Note = Note;
            viewDataCasted.Name = Name;
            // The element is turned back into its ElementViewData form, and a null element stays
            // null.
            viewDataCasted.Element = Element!= null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(): null;
        }

        /// <summary>
        /// The iterator is lazy. It yields only this model's own EntityId when one is set, and
        /// nothing otherwise.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }
    }
}
