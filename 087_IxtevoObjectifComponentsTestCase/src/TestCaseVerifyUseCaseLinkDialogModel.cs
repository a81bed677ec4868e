/*
 * Wraps one TestCaseVerifyUseCaseRshpDialogModel as the SemanticElement child of a dialog and
 * makes itself the child's parent, both when the property is set and when AddChild is called.
 * CopyFromViewData builds or reuses the child through ViewModelFactory, and CopyToViewData asks
 * the child for its view data, so the child's own copy methods decide what round-trips. IsReadOnly
 * is read straight from the child.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels {
    [ViewModel( typeof( TestCaseVerifyUseCaseLinkDialogData ) )]
    public class TestCaseVerifyUseCaseLinkDialogModel : ValidatingViewModel {

        private TestCaseVerifyUseCaseRshpDialogModel _semanticElement;
        public TestCaseVerifyUseCaseRshpDialogModel SemanticElement { 
            get {
                return _semanticElement;
            }
            set {
                // Reference comparison: reassigning the same instance does nothing, not even
                // Validate. A new non-null child gets this as its parent before Validate and
                // FirePropertyChanged run.
                if (_semanticElement != value) {
                    _semanticElement = value;
                    if (_semanticElement != null) {
                        _semanticElement.SetParentViewModel( this );
                    }
                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        public bool IsReadOnly { 
            get {
                // False while there is no child. No event is fired for this property here; the
                // child's current flag is read on each access.
                return ((SemanticElement != null) && SemanticElement.IsReadOnly);
            }
        }

        protected override void Validate() {
            ValidateSemanticElement();
        }

        private void ValidateSemanticElement() {
            const string propertyName = "SemanticElement";
            string errorMessage = null;
            SetValidationError(propertyName, errorMessage);
        }

        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            // Adds the field even when it is null, so the returned list can hold a null entry.
            children.Add( _semanticElement );
            return children;
        }

        protected override void AddChild( ViewModel childViewModel, String propertyName ) {
            switch (propertyName) {
                case "SemanticElement":
                    // Writes the field directly and bypasses the setter, so neither Validate nor
                    // FirePropertyChanged runs; a child of another type makes the cast throw.
                    _semanticElement = (TestCaseVerifyUseCaseRshpDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }
            // Runs for base-handled names too, so every added child gets this as its parent.
            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var typedViewData = (TestCaseVerifyUseCaseLinkDialogData)viewData;
            SemanticElement = typedViewData.SemanticElement == null
                ? null
                : ViewModelFactory.GetOrCreate<TestCaseVerifyUseCaseRshpDialogModel>(this, typedViewData.SemanticElement);
        }

        protected override void CopyToViewData(ViewData viewData) {
            var typedViewData = (TestCaseVerifyUseCaseLinkDialogData)viewData;
            typedViewData.SemanticElement = SemanticElement == null
                ? null
                : SemanticElement.GetViewData<TestCaseVerifyUseCaseRshpDialogData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }

    }
}
