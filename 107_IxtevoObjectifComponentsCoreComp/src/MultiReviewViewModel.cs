/*
 * Represents a multi-review as a validating view model built from MultiReviewViewData, with one
 * child CurrentElementStateViewModel. CopyFromViewData fills all properties and obtains the child
 * through ViewModelFactory.GetOrCreate, and CopyToViewData writes back only Name and StereoTypeId.
 * GetChildren and AddChild let the base class walk and attach the child. Publicly settable
 * properties rerun Validate, which calls one validator per property, and each validator passes a
 * null error.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(MultiReviewViewData))]
	[ViewModelCommandSettings(
		  SupportedExtendedViewModelCommandKind.Dynamic
		| SupportedExtendedViewModelCommandKind.GenericDynamic
		| SupportedExtendedViewModelCommandKind.Generic)]
	public partial class MultiReviewViewModel : ValidatingViewModel
	{
        #region Properties

        #region Name

        private string _name;

        /// <summary>
        /// Gets or sets the Name of the MultiReview
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            // Strings are compared by value, so assigning equal text neither validates nor
            // notifies.
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion Name

        #region StereoTypeName

        private string _stereoTypeName;

        /// <summary>
        /// Gets the StereoTypeName of the MultiReview
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // Internal setter that notifies on a change but does not validate, unlike Name.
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

        #region StereoTypeId

        private EntityId _stereoTypeId;

        /// <summary>
        /// Gets or sets the StereoTypeId of the MultiReview
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            set
            {
                // The id is stored and validated on every assignment, even when it is unchanged.
                // PropertyChanged fires only when the id changes ignoring version, so replacing an
                // id with a newer version of the same entity raises no event.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion StereoTypeId

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of the MultiReview
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            set
            {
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

        #region CurrentUserIsReviewer

        private bool _currentUserIsReviewer;

        /// <summary>
        /// Gets or sets the CurrentUserIsReviewer of the MultiReview
        /// </summary>
        public bool CurrentUserIsReviewer
        {
            get
            {
                return _currentUserIsReviewer;
            }

            set
            {
                // Only a real change of the flag validates and notifies.
                if (_currentUserIsReviewer != value)
                {
                    var oldValue = _currentUserIsReviewer;
                    _currentUserIsReviewer = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentUserIsReviewer));
                }
            }
        }

        #endregion CurrentUserIsReviewer

        #region CurrentElementStateView

        /// <summary>
        /// Child view model. It is set through the property when copied from view data, or written
        /// directly by AddChild, which skips Validate and PropertyChanged.
        /// </summary>
        private CurrentElementStateViewModel _currentElementStateView;

        /// <summary>
        /// Gets or sets the CurrentElementStateView of the MultiReview
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }

            private set
            {
                // Reference comparison, so assigning the same instance again does nothing. A new
                // non-null child is given this view model as parent before validation and
                // notification, so handlers see a parented child. This setter does not touch the
                // previous child.
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        #endregion CurrentElementStateView

        #endregion Properties

        /// <summary>
        /// Six validators, one per property, each passing the error for its own key.
        /// </summary>
        protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateCurrentUserIsReviewer();
			ValidateCurrentElementStateView();
		}

		#region Name

		/// <summary>
		/// Like every validator in this class, passes a null error, so it records no error for its
		/// key.
		/// </summary>
		private void ValidateName()
		{
			string validationError = null;
			SetValidationError(@"Name", validationError);
		}

		#endregion Name

		#region StereoTypeName

		private void ValidateStereoTypeName()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeName", validationError);
		}

		#endregion StereoTypeName

		#region StereoTypeId

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeId", validationError);
		}

		#endregion StereoTypeId

		#region StereoTypeHierarchy

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;
			SetValidationError(@"StereoTypeHierarchy", validationError);
		}

		#endregion StereoTypeHierarchy

		#region CurrentUserIsReviewer

		private void ValidateCurrentUserIsReviewer()
		{
			string validationError = null;
			SetValidationError(@"CurrentUserIsReviewer", validationError);
		}

		#endregion CurrentUserIsReviewer

		#region CurrentElementStateView

		private void ValidateCurrentElementStateView()
		{
			string validationError = null;
			SetValidationError(@"CurrentElementStateView", validationError);
		}

		#endregion CurrentElementStateView

		/// <summary>
		/// Extends the base list with the state view so the framework's traversal includes it. The
		/// field is appended as it stands.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentElementStateView);
			return children;
		}

		/// <summary>
		/// Attaches a child by property name. CurrentElementStateView is written straight to the
		/// field, which avoids the setter's Validate and notification, and other names go to the
		/// base class. In every case the child is parented to this view model afterwards. The cast
		/// throws if a child of another type arrives under that name.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case @"CurrentElementStateView":
					_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs after both branches, so base-handled children are parented here too.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (MultiReviewViewData)viewData;
			#region Name Property

			Name = castedViewData.Name;
			#endregion Name Property

			#region StereoTypeName Property

			StereoTypeName = castedViewData.StereoTypeName;
			#endregion StereoTypeName Property

			#region StereoTypeId Property

			StereoTypeId = castedViewData.StereoTypeId;
			#endregion StereoTypeId Property

			#region StereoTypeHierarchy Property

			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
			#endregion StereoTypeHierarchy Property

			#region CurrentUserIsReviewer Property

			CurrentUserIsReviewer = castedViewData.CurrentUserIsReviewer;
			#endregion CurrentUserIsReviewer Property

			#region CurrentElementStateView Property

			// Null nested view data clears the child. Otherwise the child comes from
			// ViewModelFactory.GetOrCreate with this view model as first argument, and the setter
			// parents it and notifies only if the instance differs from the current one.
			CurrentElementStateView = castedViewData.CurrentElementStateView == null
				? null
				: ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, castedViewData.CurrentElementStateView);
			#endregion CurrentElementStateView Property
		}

		/// <summary>
		/// Writes back only Name and StereoTypeId. StereoTypeHierarchy and CurrentUserIsReviewer
		/// have public setters but are not copied, and the child is not written back.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (MultiReviewViewData)viewData;
			#region Name Property

			castedViewData.Name = Name;
			#endregion Name Property

			#region StereoTypeId Property

			castedViewData.StereoTypeId = StereoTypeId;
			#endregion StereoTypeId Property
		}

		/// <summary>
		/// Lazy iterator over the non-null ids among EntityId and StereoTypeId, read when the
		/// sequence is enumerated. It yields zero, one or two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
