/*
 * Represents one review in a multi-review pane as a validating view model built from
 * MutliReviewPaneReviewViewData. It holds the element under review, its stereotype and current
 * state, and one child ReviewCommentViewModel for the current project user's comment. Most values
 * have internal setters that notify without validating, while StereoTypeHierarchy and the comment
 * child have public setters that rerun Validate over eleven validators. CopyFromViewData fills
 * everything and CopyToViewData writes back only the comment. GetObservedEntityIds and
 * GetDevianceCommandContextEntityIds report entity ids, and GetChildren and AddChild expose and
 * attach the comment child.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(MutliReviewPaneReviewViewData))]
	[ViewModelCommandSettings(
		  SupportedExtendedViewModelCommandKind.Dynamic
		| SupportedExtendedViewModelCommandKind.GenericDynamic
		| SupportedExtendedViewModelCommandKind.Generic)]
	public partial class MutliReviewPaneReviewViewModel : ValidatingViewModel
	{
        #region Properties

        #region ReviewKind
        /// <summary>
        /// Enum value compared with !=, so only a different value raises PropertyChanged. The
        /// setter does not validate.
        /// </summary>
        private ReviewKind _reviewKind;
        public ReviewKind ReviewKind
        {
            get
            {
                return _reviewKind;
            }
            internal set
            {
                if (_reviewKind != value)
                {
                    _reviewKind = value;
                    FirePropertyChanged(nameof(ReviewKind));
                }
            }
        }
        #endregion ReviewKind

        #region Name

        /// <summary>
        /// Display name of the review, compared by value, with a notify-only setter.
        /// </summary>
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion Name

        #region ElementToReviewName

        /// <summary>
        /// Name of the element under review, set from view data and compared by value.
        /// </summary>
        private string _elementToReviewName;
        public string ElementToReviewName
        {
            get
            {
                return _elementToReviewName;
            }
            internal set
            {
                if (_elementToReviewName != value)
                {
                    _elementToReviewName = value;
                    FirePropertyChanged(nameof(ElementToReviewName));
                }
            }
        }

        #endregion ElementToReviewName

        #region StereoTypeName

        /// <summary>
        /// Stereotype display text, with the same notify-only setter.
        /// </summary>
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        #endregion StereoTypeName

        #region CurrentStateIcon

        /// <summary>
        /// The array is compared by reference. A new array with identical bytes still notifies,
        /// while edits inside the stored array do not.
        /// </summary>
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }

        #endregion CurrentStateIcon

        #region CurrentStateName

        /// <summary>
        /// Display text of the current state, compared by value.
        /// </summary>
        private string _currentStateName;
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                }
            }
        }

        #endregion CurrentStateName

        #region ElementToReviewId

        private EntityId _elementToReviewId;
        public EntityId ElementToReviewId
        {
            get
            {
                return _elementToReviewId;
            }
            internal set
            {
                // The id is stored on every assignment, and PropertyChanged fires only when it
                // changes ignoring version. Example: the same entity id with a higher version
                // replaces the field silently, while a switch from null to an id notifies.
                var oldValue = _elementToReviewId;
                _elementToReviewId = value;
                if((oldValue == null && _elementToReviewId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementToReviewId)))
                {
                    FirePropertyChanged(nameof(ElementToReviewId));
                }
            }
        }

        #endregion ElementToReviewId

        #region StereoTypeId

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Same version-insensitive notification rule as ElementToReviewId, with no
                // validation.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion StereoTypeId

        #region CurrentStateId

        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            internal set
            {
                // Same rule again: always stored, notified only when the id changes apart from its
                // version.
                var oldValue = _currentStateId;
                _currentStateId = value;
                if((oldValue == null && _currentStateId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }

        #endregion CurrentStateId

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Public setter: a changed value reruns Validate before PropertyChanged. Assigning
                // equal text does nothing.
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        #endregion StereoTypeHierarchy

        #region CurrentProjectUserReviewComment

        /// <summary>
        /// Child comment view model. AddChild also writes it directly, which bypasses validation
        /// and notification.
        /// </summary>
        private ReviewCommentViewModel _currentProjectUserReviewComment;
        public ReviewCommentViewModel CurrentProjectUserReviewComment
        {
            get
            {
                return _currentProjectUserReviewComment;
            }
            set
            {
                // Reference comparison. A new non-null comment is parented to this view model
                // before Validate and PropertyChanged run. This setter leaves the previous comment
                // untouched.
                if (_currentProjectUserReviewComment != value)
                {
                    _currentProjectUserReviewComment = value;
                    if(_currentProjectUserReviewComment != null)
                    {
                        _currentProjectUserReviewComment.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(CurrentProjectUserReviewComment));
                }
            }
        }

        #endregion CurrentProjectUserReviewComment

        #endregion Properties

        /// <summary>
        /// Yields ElementToReviewId without a null check, so the sequence always has exactly one
        /// item, which is null when no element id has been set. GetObservedEntityIds, by contrast,
        /// skips nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ElementToReviewId;
        }

        /// <summary>
        /// Eleven validators, one per property, each passing the error for its own key.
        /// </summary>
        protected override void Validate()
		{
			ValidateReviewKind();
			ValidateName();
			ValidateElementToReviewName();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateElementToReviewId();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
			ValidateStereoTypeHierarchy();
			ValidateCurrentProjectUserReviewComment();
		}

        #region ReviewKind

        /// <summary>
        /// Like every validator in this class, passes a null error, so no error is recorded for its
        /// key.
        /// </summary>
        private void ValidateReviewKind()
        {
            string validationError = null;
            SetValidationError(@"ReviewKind", validationError);
        }

        #endregion ReviewKind

        #region Name

        private void ValidateName()
		{
			string validationError = null;
			SetValidationError(@"Name", validationError);
		}

		#endregion Name

		/// <summary>
		/// The cast throws InvalidCastException for other view data types. Values are assigned
		/// through the properties, so each change notifies. During the copy, only
		/// StereoTypeHierarchy and a changed comment child trigger Validate.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (MutliReviewPaneReviewViewData)viewData;
			#region ReviewKind Property
			ReviewKind = castedViewData.ReviewKind;
			#endregion ReviewKind Property

			#region Name Property
			Name = castedViewData.Name;
			#endregion Name Property

			#region ElementToReviewName Property
			ElementToReviewName = castedViewData.ElementToReviewName;
			#endregion ElementToReviewName Property

			#region StereoTypeName Property
			StereoTypeName = castedViewData.StereoTypeName;
			#endregion StereoTypeName Property

			#region ElementToReviewId Property
			ElementToReviewId = castedViewData.ElementToReviewId;
			#endregion ElementToReviewId Property

			#region StereoTypeId Property
			StereoTypeId = castedViewData.StereoTypeId;
			#endregion StereoTypeId Property

			#region StereoTypeHierarchy Property
			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
			#endregion StereoTypeHierarchy Property

			#region CurrentStateIcon Property
			// The current-state values are copied after the stereotype values, and this order sets
			// the order of the notifications they raise.
			CurrentStateIcon = castedViewData.CurrentStateIcon;
			#endregion CurrentStateIcon Property

			#region CurrentStateName Property
			CurrentStateName = castedViewData.CurrentStateName;
			#endregion CurrentStateName Property

			#region CurrentStateId Property
			CurrentStateId = castedViewData.CurrentStateId;
			#endregion CurrentStateId Property

			#region CurrentProjectUserReviewComment Property
			// Null nested view data clears the comment. Otherwise the child comes from
			// ViewModelFactory.GetOrCreate with this view model as first argument, and the setter
			// parents it only if the instance differs.
			CurrentProjectUserReviewComment = castedViewData.CurrentProjectUserReviewComment == null
				? null
				: ViewModelFactory.GetOrCreate<ReviewCommentViewModel>(this, castedViewData.CurrentProjectUserReviewComment);
			#endregion CurrentProjectUserReviewComment Property
		}

		/// <summary>
		/// Only the comment is written back, converted with
		/// GetViewData&lt;ReviewCommentViewData&gt;, and a null comment writes null. Every other
		/// value flows one way, from the view data into this view model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (MutliReviewPaneReviewViewData)viewData;
			#region CurrentProjectUserReviewComment Property
			castedViewData.CurrentProjectUserReviewComment = CurrentProjectUserReviewComment == null
				? null
				: CurrentProjectUserReviewComment.GetViewData<ReviewCommentViewData>();
			#endregion CurrentProjectUserReviewComment Property
		}

		/// <summary>
		/// Lazy iterator that yields the non-null ids among EntityId, ElementToReviewId,
		/// StereoTypeId and CurrentStateId, in that order, read at enumeration time. Example: with
		/// only EntityId and CurrentStateId set, it yields those two.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ElementToReviewId != null)
			{
				yield return ElementToReviewId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}

			if (CurrentStateId != null)
			{
				yield return CurrentStateId;
			}
		}

		#region ElementToReviewName

		/// <summary>
		/// Passes a null error for the ElementToReviewName key.
		/// </summary>
		private void ValidateElementToReviewName()
		{
			string validationError = null;
			SetValidationError(@"ElementToReviewName", validationError);
		}

		#endregion ElementToReviewName

		#region StereoTypeName

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeName", validationError);
		}

		#endregion StereoTypeName

		#region CurrentStateIcon

		private void ValidateCurrentStateIcon()
		{
			string validationError = null;
			SetValidationError(@"CurrentStateIcon", validationError);
		}

		#endregion CurrentStateIcon

		#region CurrentStateName

		private void ValidateCurrentStateName()
		{
			string validationError = null;
			SetValidationError(@"CurrentStateName", validationError);
		}

		#endregion CurrentStateName

		#region ElementToReviewId

		/// <summary>
		/// Passes a null error for the ElementToReviewId key. The id itself is never checked for
		/// null here.
		/// </summary>
		private void ValidateElementToReviewId()
		{
			string validationError = null;
			SetValidationError(@"ElementToReviewId", validationError);
		}

		#endregion ElementToReviewId

		#region StereoTypeId

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeId", validationError);
		}

		#endregion StereoTypeId

		#region CurrentStateId

		private void ValidateCurrentStateId()
		{
			string validationError = null;
			SetValidationError(@"CurrentStateId", validationError);
		}

		#endregion CurrentStateId

		#region StereoTypeHierarchy

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeHierarchy", validationError);
		}

		#endregion StereoTypeHierarchy

		#region CurrentProjectUserReviewComment

		/// <summary>
		/// Passes a null error for the comment key, whether or not a comment is present.
		/// </summary>
		private void ValidateCurrentProjectUserReviewComment()
		{
			string validationError = null;
			SetValidationError(@"CurrentProjectUserReviewComment", validationError);
		}

		#endregion CurrentProjectUserReviewComment

		/// <summary>
		/// Adds the comment field to the base children so the framework's traversal reaches it. The
		/// field is appended as it stands.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentProjectUserReviewComment);
			return children;
		}

		/// <summary>
		/// Attaches a child by property name. The comment name writes the field directly, without
		/// Validate or PropertyChanged, and other names go to the base class. The cast throws if a
		/// child that is not a comment arrives under the comment name.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case @"CurrentProjectUserReviewComment":
					_currentProjectUserReviewComment = (ReviewCommentViewModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs after both branches, so every attached child, including those handled by the
			// base class, gets this view model as parent.
			childViewModel.SetParentViewModel(this);
		}
	}
}
