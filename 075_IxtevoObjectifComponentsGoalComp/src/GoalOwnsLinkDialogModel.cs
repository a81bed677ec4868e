/*
 * Holds the single child view model of a goal-owns relationship dialog and keeps it in step with
 * the dialog's view data. CopyFromViewData gets the child from ViewModelFactory with this model as
 * its parent. The child is then attached through the SemanticElement setter, or through AddChild
 * during child registration, so GetChildren reports it. A SemanticElement change reruns Validate
 * before notifying. Validate writes a null error for both SemanticElement and IsReadOnly.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// View model describing a dialog for goal owns relationship.
    /// </summary>
    [ViewModel(typeof (GoalOwnsLinkDialogData))]
    public class GoalOwnsLinkDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GoalOwnsLinkDialogModel" /> class.
        /// </summary>
        public GoalOwnsLinkDialogModel()
        { }

        /// <summary>
        /// Child model for the relationship semantics. It is assigned through the property, or
        /// directly by AddChild, which bypasses validation and notification.
        /// </summary>
        private GoalOwnsRelationshipDialogModel _semanticElement;

        /// <summary>
        /// SemanticElement property.
        /// </summary>
        public GoalOwnsRelationshipDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                // Compares by reference, so assigning the same instance again neither re-parents,
                // revalidates nor notifies.
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;
                    // The null-conditional call lets the element be cleared to null; clearing
                    // still validates and raises the change notification.
                    _semanticElement?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(SemanticElement));
                }
            }
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            // The error is always null, so this validator never reports a problem for
            // SemanticElement.
            SetValidationError(nameof(SemanticElement), error);
        }

        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void Validate()
        {
            // Validates both properties on every SemanticElement change, keeping the error slots
            // for both current.
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list and appends the semantic element, so walks over the child
            // tree include it.
            var children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(SemanticElement))
            {
                // Stores into the field rather than the property, so no Validate call or change
                // notification happens on this path.
                _semanticElement = (GoalOwnsRelationshipDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child, whichever branch handled it, gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// See base class for overview.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (GoalOwnsLinkDialogData)viewData;
            // A null element in the data gives a null child. Otherwise the factory returns a model
            // for that data bound to this parent, and the setter then parents, validates and
            // notifies.
            SemanticElement = typedData.SemanticElement != null ? ViewModelFactory.GetOrCreate<GoalOwnsRelationshipDialogModel>(this, typedData.SemanticElement) : null;
        }

        /// <summary>
        /// See base class for overview
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((GoalOwnsLinkDialogData)viewData).SemanticElement = SemanticElement?.GetViewData<GoalOwnsRelationshipDialogData>();
        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the model's own id only when it is set; an unset id gives an empty sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private bool _isReadOnly;

        /// <summary>
        /// IsReadOnly property.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Compares by value and, unlike SemanticElement, does not call Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            // Writes a null error, so IsReadOnly never carries a validation error from here.
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }
    }
}
