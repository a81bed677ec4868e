/*
 * Adds the three values of a review element that can be set from outside, the element id and the
 * added-new and removed flags, to MultiReviewElementViewModel. Each has a backing field, a setter
 * that reruns Validate and raises PropertyChanged, and a validator that Validate in the other part
 * of the class calls. Setting WasRemoved also asks a MultiReviewDialogModel parent to refresh its
 * filtered element list before this element reports its own change.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    public partial class MultiReviewElementViewModel
    {
        #region ElementId

        /// <summary>
        /// Backing field for ElementId. The setter decides whether to notify with
        /// EqualsIgnoreVersion, not with reference equality.
        /// </summary>
        private EntityId _elementId;

        /// <summary>
        /// Gets or sets the ElementId of the MultiReviewElement
        /// </summary>
        public EntityId ElementId
        {
            get
            {
                return _elementId;
            }

            set
            {
                // The new id is stored on every assignment, even when it matches the old one apart
                // from version. A newer version of the same entity therefore replaces the field
                // without a PropertyChanged event. Validate runs on each assignment, before the
                // comparison.
                var oldValue = _elementId;
                _elementId = value;
                Validate();
                // Example: null to an id notifies, an id to the same id with another version does
                // not, and null to null does not.
                if ((oldValue == null && _elementId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged(nameof(ElementId));
                }
            }
        }

        /// <summary>
        /// Passes a null error for the ElementId key on each run, so this rule never records an
        /// error.
        /// </summary>
        private void ValidateElementId()
        {
            string validationError = null;
            SetValidationError(@"ElementId", validationError);
        }

        #endregion ElementId

        #region WasAddedNew

        private bool _wasAddedNew;

        /// <summary>
        /// Gets or sets the WasAddedNew of the MultiReviewElement
        /// </summary>
        public bool WasAddedNew
        {
            get
            {
                return _wasAddedNew;
            }

            set
            {
                // Only a real change of the flag validates and notifies. Assigning the current
                // value does nothing.
                if (_wasAddedNew != value)
                {
                    var oldValue = _wasAddedNew;
                    _wasAddedNew = value;
                    Validate();
                    FirePropertyChanged(nameof(WasAddedNew));
                }
            }
        }

        private void ValidateWasAddedNew()
        {
            string validationError = null;
            SetValidationError(@"WasAddedNew", validationError);
        }

        #endregion WasAddedNew

        #region WasRemoved

        private bool _wasRemoved;

        /// <summary>
        /// Gets or sets the WasRemoved of the MultiReviewElement
        /// </summary>
        public bool WasRemoved
        {
            get
            {
                return _wasRemoved;
            }

            set
            {
                // As with WasAddedNew, assigning the current value is ignored, so the parent is
                // not asked to refilter.
                if (_wasRemoved != value)
                {
                    var oldValue = _wasRemoved;
                    _wasRemoved = value;

                    // When the parent is a MultiReviewDialogModel, it is told before Validate and
                    // before this element's own PropertyChanged, so the dialog's filtered list
                    // refreshes first. Any other parent, or no parent, is skipped.
                    var multiReviewDialogModel = ParentViewModel as MultiReviewDialogModel;
                    if (multiReviewDialogModel != null)
                    {
                        multiReviewDialogModel.FireFilteredMultiReviewElementsChanged();
                    }

                    Validate();
                    FirePropertyChanged(nameof(WasRemoved));
                }
            }
        }

        private void ValidateWasRemoved()
        {
            string validationError = null;
            SetValidationError(@"WasRemoved", validationError);
        }

        #endregion WasRemoved
    }
}
