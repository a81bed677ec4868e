/*
 * Turns a MultiReviewCommentViewData record into bindable properties. CopyFromViewData assigns
 * every field through its setter, so each real change raises a property-changed notification, and
 * the public setters also re-run Validate. CopyToViewData writes back only IsNecessary,
 * ReviewerId, WasAddedNew and WasRemoved; the other values flow one way, from the view data into
 * the view model. GetObservedEntityIds gives the framework the entity ids this row depends on.
 * Setting WasRemoved also asks the parent MultiReviewDialogModel to refresh its filtered comment
 * list.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute pairs this view model with MultiReviewCommentViewData, the same type that both
    /// Copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(MultiReviewCommentViewData))]
    public class MultiReviewCommentViewModel : ValidatingViewModel
    {
        private bool _isNecessary;
        public bool IsNecessary
        {
            get => _isNecessary;
            set
            {
                // Only a real change validates and notifies, so assigning the same value again
                // raises no events.
                if (_isNecessary != value)
                {
                    _isNecessary = value;
                    // Validate runs before FirePropertyChanged, so listeners reacting to the
                    // change already see the refreshed validation state.
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private string _comment;
        public string Comment
        {
            get => _comment;
            // The value arrives only through CopyFromViewData and is never copied back, and unlike
            // IsNecessary it does not trigger Validate.
            internal set
            {
                if (_comment != value)
                {
                    _comment = value;
                    FirePropertyChanged();
                }
            }
        }

        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                // This compares array references, not contents, so a freshly loaded array with
                // identical bytes still counts as a change and raises a notification.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged();
                }
            }
        }

        private string _currentStateName;
        public string CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged();
                }
            }
        }

        private EntityId _reviewerId;
        public EntityId ReviewerId
        {
            get => _reviewerId;
            set
            {
                // The field is stored and Validate runs on every assignment, even an unchanged
                // one; only the notification is conditional.
                EntityId oldReviewerId = _reviewerId;
                _reviewerId = value;
                Validate();

                // Notifies when the id goes from null to a value, or when the old id differs from
                // the new one ignoring version. For example, the same entity reloaded with a newer
                // version is stored silently, and null to null raises nothing.
                if (oldReviewerId == null && _reviewerId != null || oldReviewerId != null && !oldReviewerId.EqualsIgnoreVersion(_reviewerId))
                {
                    FirePropertyChanged();
                }
            }
        }

        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            get => _currentStateId;
            internal set
            {
                // Uses the same version-insensitive change test as ReviewerId, but runs no
                // validation.
                EntityId oldCurrentStateId = _currentStateId;
                _currentStateId = value;

                if (oldCurrentStateId == null && _currentStateId != null || oldCurrentStateId != null && !oldCurrentStateId.EqualsIgnoreVersion(_currentStateId))
                {
                    FirePropertyChanged();
                }
            }
        }

        private string _databaseUserFullName;
        public string DatabaseUserFullName
        {
            get => _databaseUserFullName;
            set
            {
                // This setter is public and validated like IsNecessary, yet CopyToViewData does
                // not write the value back.
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public MultiReviewCommentViewModel()
        {
        }

        /// <summary>
        /// Refreshes the error entry of every property, including the two flags declared further
        /// down; each per-property check passes null to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsNecessary();
            ValidateComment();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateReviewerId();
            ValidateCurrentStateId();
            ValidateDatabaseUserFullName();
            ValidateWasAddedNew();
            ValidateWasRemoved();
        }

        /// <summary>
        /// The key is the literal property name, so renaming a property means renaming this string
        /// as well.
        /// </summary>
        private void ValidateIsNecessary()
        {
            string validationError = null;
            SetValidationError("IsNecessary", validationError);
        }

        private void ValidateComment()
        {
            string validationError = null;
            SetValidationError("Comment", validationError);
        }

        private void ValidateCurrentStateIcon()
        {
            string validationError = null;
            SetValidationError("CurrentStateIcon", validationError);
        }

        private void ValidateCurrentStateName()
        {
            string validationError = null;
            SetValidationError("CurrentStateName", validationError);
        }

        private void ValidateReviewerId()
        {
            string validationError = null;
            SetValidationError("ReviewerId", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            SetValidationError("CurrentStateId", validationError);
        }

        private void ValidateDatabaseUserFullName()
        {
            string validationError = null;
            SetValidationError("DatabaseUserFullName", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other ViewData type is passed.
            var data = (MultiReviewCommentViewData)viewData;

            // Assigning through the setters rather than the fields lets each changed value raise
            // its notification and revalidate where the setter does. Setting WasRemoved here also
            // notifies the parent dialog.
            IsNecessary = data.IsNecessary;
            Comment = data.Comment;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            ReviewerId = data.ReviewerId;
            CurrentStateId = data.CurrentStateId;
            DatabaseUserFullName = data.DatabaseUserFullName;
            WasAddedNew = data.WasAddedNew;
            WasRemoved = data.WasRemoved;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only these four values are written back; Comment, the current-state fields and
            // DatabaseUserFullName in the view data are left untouched.
            var data = (MultiReviewCommentViewData)viewData;

            data.IsNecessary = IsNecessary;
            data.ReviewerId = ReviewerId;
            data.WasAddedNew = WasAddedNew;
            data.WasRemoved = WasRemoved;
        }

        /// <summary>
        /// Yields lazily and skips null ids, so a row without a reviewer reports only its own
        /// EntityId and its current state id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ReviewerId != null)
            {
                yield return ReviewerId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }
        private bool _wasAddedNew;
        public bool WasAddedNew
        {
            get => _wasAddedNew;
            set
            {
                if (_wasAddedNew != value)
                {
                    _wasAddedNew = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        private bool _wasRemoved;
        public bool WasRemoved
        {
            get => _wasRemoved;
            set
            {
                if (_wasRemoved != value)
                {
                    _wasRemoved = value;

                    // Signal high-level view model to fire changed event for FilteredMultiReviewComments.
                    // Avoid direct object references between the two view models to prevent a child->parent connection problem, thus view model
                    // leaks due to leaking event handlers.
                    MultiReviewDialogModel multiReviewDialogModel = ParentViewModel as MultiReviewDialogModel;
                    // The parent is told before this row's own Validate and FirePropertyChanged
                    // run. If ParentViewModel is null or not a MultiReviewDialogModel, the as-cast
                    // yields null and the call is skipped.
                    multiReviewDialogModel?.FireFilteredMultiReviewCommentsChanged();

                    Validate();
                    FirePropertyChanged();
                }
            }
        }
        private void ValidateWasAddedNew()
        {
            string validationError = null;
            SetValidationError("WasAddedNew", validationError);
        }
        private void ValidateWasRemoved()
        {
            string validationError = null;
            SetValidationError("WasRemoved", validationError);           
        }
    }
}
