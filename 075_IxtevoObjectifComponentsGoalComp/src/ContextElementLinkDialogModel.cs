/*
 * Wraps one nested relationship dialog model for a context element link dialog and keeps it in
 * step with ContextElementLinkDialogData. CopyFromViewData turns the nested data into a
 * ContextElementRelationshipDialogModel and assigns it through the SemanticElement setter. That
 * setter links the child back to this parent, validates and raises a change event. CopyToViewData
 * goes the other way through the child's GetViewData. AddChild is a second path that stores the
 * child without validation or notification. IsReadOnly is kept only on the model and is copied in
 * neither direction.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
    /// <summary>
    /// The attribute ties this model to ContextElementLinkDialogData, the type both copy methods
    /// cast their argument to.
    /// </summary>
    [ViewModelAttribute(typeof(ContextElementLinkDialogData))]
    public class ContextElementLinkDialogModel : ValidatingViewModel {
        #region Fields

        private ContextElementRelationshipDialogModel _semanticElement;
        private bool _isReadOnly;
        #endregion

        #region Constructors

        public ContextElementLinkDialogModel() {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only a different reference is processed. A null child is stored but gets no parent link.
        /// </summary>
        public ContextElementRelationshipDialogModel SemanticElement {
            get {
                return _semanticElement;
            }
            set {
                if (_semanticElement != value) {
                    _semanticElement = value;
                    if (_semanticElement != null) {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        #endregion

        #region Validation

        protected override void Validate() {
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Records a null error under the key, which clears any earlier one. No condition is
        /// tested.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string validationError = null;
            SetValidationError("SemanticElement", validationError);
        }

        #endregion

        #region Child handling

        /// <summary>
        /// Appends the semantic element field to the base list as it stands, so a null field adds a
        /// null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// The known key writes the field directly, so unlike the setter it skips Validate and the
        /// change event. The parent link is set whichever branch ran.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SemanticElement":
                    _semanticElement = (ContextElementRelationshipDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Copy From/To ViewData

        protected override void CopyFromViewData(ViewData viewData) {
            var contextElementLinkDialogData = (ContextElementLinkDialogData)viewData;
            // Assigning through the property means the parent link, validation and notification
            // all run. Null nested data clears the child.
            SemanticElement = contextElementLinkDialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<ContextElementRelationshipDialogModel>(this, contextElementLinkDialogData.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData) {
            var contextElementLinkDialogData = (ContextElementLinkDialogData)viewData;
            // The child is turned back into its own view data type. With no child, null is
            // written.
            contextElementLinkDialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<ContextElementRelationshipDialogData>() : null;
        }

        #endregion

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only this model's own id is reported. Ids held by the child are not added here.
            if (EntityId != null) yield return EntityId;
        }
        /// <summary>
        /// Setting the flag notifies but does not validate.
        /// </summary>
        public bool IsReadOnly {
            get {
                return _isReadOnly;
            }
            set {
                if (_isReadOnly != value) {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }

    }
}
