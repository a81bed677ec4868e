/*
 * Holds one element of a multi-review as a validating view model built from
 * MultiReviewElementViewData. CopyFromViewData fills every property from the view data, and
 * CopyToViewData writes back only ElementId, WasAddedNew and WasRemoved. GetObservedEntityIds
 * reports the entity ids this element depends on. The display values here have internal setters
 * that only notify, while the public setters also rerun Validate. Validate calls one validator for
 * each of the ten properties, and each validator passes a null error for its key.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(MultiReviewElementViewData))]
	[ViewModelCommandSettings(
		  SupportedExtendedViewModelCommandKind.Dynamic
		| SupportedExtendedViewModelCommandKind.GenericDynamic
		| SupportedExtendedViewModelCommandKind.Generic)]
	public partial class MultiReviewElementViewModel : ValidatingViewModel
	{
        #region Properties

        #region Name

        /// <summary>
        /// Display name. The internal setter compares strings by value and raises PropertyChanged
        /// only on a change, without validating.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets the Name of the MultiReviewElement
        /// </summary>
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

        #region StereoTypeName

        private string _stereoTypeName;

        /// <summary>
        /// Gets the StereoTypeName of the MultiReviewElement
        /// </summary>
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
        /// The icon array is compared by reference. Assigning a new array with the same bytes still
        /// raises PropertyChanged, while editing bytes inside the stored array raises nothing.
        /// </summary>
        private byte[] _currentStateIcon;

        /// <summary>
        /// Gets the CurrentStateIcon of the MultiReviewElement
        /// </summary>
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
        /// Display text of the current state, with the same value comparison and notify-only setter
        /// as Name.
        /// </summary>
        private string _currentStateName;

        /// <summary>
        /// Gets the CurrentStateName of the MultiReviewElement
        /// </summary>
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

        #region StereoTypeId

        private EntityId _stereoTypeId;

        /// <summary>
        /// Gets the StereoTypeId of the MultiReviewElement
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                // As with ElementId, the id is stored on every assignment, but PropertyChanged
                // fires only when it differs ignoring version. Unlike ElementId, no Validate runs
                // here.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion StereoTypeId

        #region CurrentStateId

        private EntityId _currentStateId;

        /// <summary>
        /// Gets the CurrentStateId of the MultiReviewElement
        /// </summary>
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }

            internal set
            {
                // Same rule as StereoTypeId: always stored, notified only on a change that ignores
                // version.
                var oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }

        #endregion CurrentStateId

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of the MultiReviewElement
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            set
            {
                // Unlike the other strings in this part, this setter is public and reruns Validate
                // before notifying.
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

        #endregion Properties

        /// <summary>
        /// Runs all ten validators, including the three defined in the other part of the class, so
        /// the error for each key is refreshed on any validated change.
        /// </summary>
        protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateCurrentStateIcon();
			ValidateCurrentStateName();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
			ValidateStereoTypeHierarchy();
			ValidateElementId();
			ValidateWasAddedNew();
			ValidateWasRemoved();
		}

		#region Name

		/// <summary>
		/// Like every validator in this class, passes a null error, so none of these rules records
		/// an error for its property.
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

		/// <summary>
		/// The cast throws InvalidCastException for any other view data type. Each value is
		/// assigned through its property, so changes raise notifications. StereoTypeHierarchy and
		/// the flags validate when they change, and ElementId validates on every assignment, so one
		/// copy can run Validate several times.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (MultiReviewElementViewData)viewData;
			#region Name Property

			Name = castedViewData.Name;
			#endregion Name Property

			#region StereoTypeName Property

			StereoTypeName = castedViewData.StereoTypeName;
			#endregion StereoTypeName Property

			#region CurrentStateIcon Property

			CurrentStateIcon = castedViewData.CurrentStateIcon;
			#endregion CurrentStateIcon Property

			#region CurrentStateName Property

			CurrentStateName = castedViewData.CurrentStateName;
			#endregion CurrentStateName Property

			#region StereoTypeId Property

			StereoTypeId = castedViewData.StereoTypeId;
			#endregion StereoTypeId Property

			#region CurrentStateId Property

			CurrentStateId = castedViewData.CurrentStateId;
			#endregion CurrentStateId Property

			#region StereoTypeHierarchy Property

			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
			#endregion StereoTypeHierarchy Property

			#region ElementId Property

			ElementId = castedViewData.ElementId;
			#endregion ElementId Property

			#region WasAddedNew Property

			WasAddedNew = castedViewData.WasAddedNew;
			#endregion WasAddedNew Property

			#region WasRemoved Property

			// WasRemoved is assigned last. If it changes and the parent is a
			// MultiReviewDialogModel, the dialog refilters after every other value is already in
			// place.
			WasRemoved = castedViewData.WasRemoved;
			#endregion WasRemoved Property
		}

		/// <summary>
		/// Writes back only the three values defined in the other part of the class.
		/// StereoTypeHierarchy, although publicly settable, and the display values are not copied.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (MultiReviewElementViewData)viewData;
			#region ElementId Property

			castedViewData.ElementId = ElementId;
			#endregion ElementId Property

			#region WasAddedNew Property

			castedViewData.WasAddedNew = WasAddedNew;
			#endregion WasAddedNew Property

			#region WasRemoved Property

			castedViewData.WasRemoved = WasRemoved;
			#endregion WasRemoved Property
		}

		/// <summary>
		/// The iterator is lazy, so the properties are read when the sequence is enumerated, not
		/// when the method is called. Null ids are skipped. Example: with only EntityId and
		/// ElementId set, it yields those two in that order.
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

			if (CurrentStateId != null)
			{
				yield return CurrentStateId;
			}

			if (ElementId != null)
			{
				yield return ElementId;
			}
		}
	}
}
