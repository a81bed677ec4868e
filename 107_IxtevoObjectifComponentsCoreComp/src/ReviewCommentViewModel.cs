/*
 * Holds one review comment for display and editing. CopyFromViewData fills eight properties from a
 * ReviewCommentViewData, and CopyToViewData returns only IsNecessary, ReviewerId and UserId.
 * IsNecessary, DatabaseUserFullName and ReviewerId have public setters that run Validate before
 * notifying, Comment and the current-state values are set only inside the assembly, and UserId
 * only by this class. Each validator clears its property's error, so Validate leaves no errors.
 * GetObservedEntityIds yields the model's own id and the non-null state, reviewer and user ids.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Links this model to ReviewCommentViewData; both copy methods cast to that type and throw
    /// InvalidCastException for any other view data.
    /// </summary>
    [ViewModel(typeof(ReviewCommentViewData))]
    public class ReviewCommentViewModel : ValidatingViewModel
    {
        private Boolean _isNecessary;

        private String _comment;

        private Byte[] _currentStateIcon;

        private String _currentStateName;

        private EntityId _currentStateId;

        private EntityId _reviewerId;

        private EntityId _userId;

        private String _databaseUserFullName;

        public Boolean IsNecessary
        {
            get => _isNecessary;
            // The equality guard returns first, so Validate and the notification run only after a
            // real change of the flag.
            set
            {
                if (_isNecessary == value)
                {
                    return;
                }

                this._isNecessary = value;
                this.Validate();
                this.FirePropertyChanged();
            }
        }

        public String Comment
        {
            get => _comment;
            internal set
            {
                if (_comment == value)
                {
                    return;
                }

                _comment = value;
                this.FirePropertyChanged();
            }
        }

        public String DatabaseUserFullName
        {
            get => _databaseUserFullName;
            // Public setter, but CopyToViewData does not send this value back, so an edit here
            // stays in the model only.
            set
            {
                if (_databaseUserFullName == value)
                {
                    return;
                }

                this._databaseUserFullName = value;
                this.Validate();
                this.FirePropertyChanged();
            }
        }

        /// <summary>
        /// Arrays are compared by reference, so a new array with the same bytes still fires a
        /// notification.
        /// </summary>
        public Byte[] CurrentStateIcon
        {
            get => _currentStateIcon;
            internal set
            {
                if (_currentStateIcon == value)
                {
                    return;
                }

                _currentStateIcon = value;
                this.FirePropertyChanged();
            }
        }

        public String CurrentStateName
        {
            get => _currentStateName;
            internal set
            {
                if (_currentStateName == value)
                {
                    return;
                }

                _currentStateName = value;
                this.FirePropertyChanged();
            }
        }

        public EntityId CurrentStateId
        {
            get => _currentStateId;
            internal set
            {
                EntityId oldCurrentStateId = _currentStateId;
                _currentStateId = value;
                // EqualsIgnoreVersion makes a version-only difference count as no change; null to
                // null fires nothing.
                if (oldCurrentStateId == null && _currentStateId != null || oldCurrentStateId != null && !oldCurrentStateId.EqualsIgnoreVersion(_currentStateId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public EntityId ReviewerId
        {
            get => _reviewerId;
            set
            {
                EntityId oldReviewerId = _reviewerId;
                _reviewerId = value;
                // Unlike IsNecessary, Validate runs on every assignment, before the change test,
                // so assigning the same id still validates.
                this.Validate();
                // A version-only difference counts as no change and fires no notification.
                if (oldReviewerId == null && _reviewerId != null || oldReviewerId != null && !oldReviewerId.EqualsIgnoreVersion(_reviewerId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public EntityId UserId
        {
            get => _userId;
            // Private setter: only CopyFromViewData assigns it, yet CopyToViewData writes it back,
            // so the id read from the view data returns to it unchanged.
            private set
            {
                EntityId oldUserId = _userId;
                _userId = value;
                if (oldUserId == null && _userId != null || oldUserId != null && !oldUserId.EqualsIgnoreVersion(_userId))
                {
                    this.FirePropertyChanged();
                }
            }
        }

        public ReviewCommentViewModel()
        {
        }

        /// <summary>
        /// Runs the per-property checks in declaration order; each passes null to
        /// SetValidationError, clearing that property's error.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsNecessary();
            ValidateComment();
            ValidateDatabaseUserFullName();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateReviewerId();
            ValidateUserId();
        }

        private void ValidateIsNecessary()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("IsNecessary", errorMessage);
        }

        private void ValidateComment()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("Comment", errorMessage);
        }

        private void ValidateDatabaseUserFullName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("DatabaseUserFullName", errorMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateName", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("CurrentStateId", errorMessage);
        }

        private void ValidateReviewerId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("ReviewerId", errorMessage);
        }

        private void ValidateUserId()
        {
            String errorMessage = null;  // valid
            this.SetValidationError("UserId", errorMessage);
        }

        /// <summary>
        /// IsNecessary, ReviewerId and DatabaseUserFullName run Validate from their setters, so one
        /// copy validates at least once (ReviewerId always) and up to three times; ReviewerId is
        /// set before DatabaseUserFullName, so its Validate call still sees the previous name.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ReviewCommentViewData)viewData;

            this.IsNecessary = data.IsNecessary;
            this.Comment = data.Comment;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStateName = data.CurrentStateName;
            this.CurrentStateId = data.CurrentStateId;
            this.ReviewerId = data.ReviewerId;
            this.DatabaseUserFullName = data.DatabaseUserFullName;
            this.UserId = data.UserId;
        }

        /// <summary>
        /// Returns the editable flag and the two ids; Comment, DatabaseUserFullName and the
        /// current-state values are not copied back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ReviewCommentViewData)viewData;

            data.IsNecessary = this.IsNecessary;
            data.ReviewerId = this.ReviewerId;
            data.UserId = this.UserId;
        }

        /// <summary>
        /// Yields ids lazily in a fixed order and skips nulls; there is no de-duplication, so
        /// reviewer and user ids are both yielded even when they are equal.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.CurrentStateId != null)
            {
                yield return this.CurrentStateId;
            }
            if (this.ReviewerId != null)
            {
                yield return this.ReviewerId;
            }
            if (this.UserId != null)
            {
                yield return this.UserId;
            }
        }
    }
}
