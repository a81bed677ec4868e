/*
 * Shows one stakeholder in a dialog: its name, its stereotype's name, id and hierarchy text, and
 * its current state's id, name and icon bytes. Values arrive only through CopyFromViewData, and
 * CopyToViewData writes nothing back. StereoTypeHierarchy is the one public setter and the one
 * that revalidates. Change notifications fire only on real changes, and GetObservedEntityIds lists
 * the stakeholder's own id plus its stereotype and state ids.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderDialogStakeholderViewData))]
    public class StakeholderDialogStakeholderViewModel : ValidatingViewModel
    {
        #region Name
        private string _name = null;

        public string Name
        {
            get
            {
                return _name;
            }
            // Like the other internal setters here, it skips Validate.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion
        #region StereoTypeName
        private string _stereoTypeName = null;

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
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        #endregion
        #region CurrentStateIcon
		private byte[] _currentStateIcon = null;

        public byte[] CurrentStateIcon
	    {
		    get
		    {
			    return _currentStateIcon;
		    }
		    // Arrays compare by reference, so a new array with identical bytes still counts as a
		    // change and notifies, while reassigning the same instance does not.
		    internal set
		    {
			    if(_currentStateIcon != value)
			    {
				    _currentStateIcon = value;
				    FirePropertyChanged("CurrentStateIcon");
			    }
		    }
	    }
        #endregion
        #region CurrentStateName
		private string _currentStateName = null;

        public string CurrentStateName
	    {
		    get
		    {
			    return _currentStateName;
		    }
		    internal set
		    {
			    if(_currentStateName != value)
			    {
				    _currentStateName = value;
				    FirePropertyChanged("CurrentStateName");
			    }
		    }
	    }
        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId = null;

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Notifies for null to non-null or when EqualsIgnoreVersion reports the ids as
            // different; a new version of the same stereotype id is stored silently.
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion (_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion
        #region CurrentStateId

        private EntityId _currentStateId = null;

        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            // Applies the same version-blind rule as StereoTypeId to the current state's id.
            internal set
            {
                EntityId oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion (_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }
        #endregion

        public StakeholderDialogStakeholderViewModel() { }

        #region Validation
        /// <summary>
        /// Runs one check per property in a fixed order, and each passes null as its error, so this
        /// model never reports a validation problem.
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
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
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

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateCurrentStateId()
        {
            string validationError = null;
            SetValidationError("CurrentStateId", validationError);
        }
        #endregion

        /// <summary>
        /// Each value goes through its setter. StereoTypeHierarchy is set last, and its setter runs
        /// Validate when the text changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderDialogStakeholderViewData data = (StakeholderDialogStakeholderViewData)viewData;

            Name = data.Name;

            StereoTypeName = data.StereoTypeName;

            CurrentStateIcon = data.CurrentStateIcon;

            CurrentStateName = data.CurrentStateName;

            StereoTypeId = data.StereoTypeId;

            CurrentStateId = data.CurrentStateId;

            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only casts the view data and copies no values, so nothing set on this model reaches the
        /// view data through here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderDialogStakeholderViewData data = (StakeholderDialogStakeholderViewData)viewData;
        }

        /// <summary>
        /// Yields up to three ids in order, skipping any that are null: the stakeholder, its
        /// stereotype, then its current state.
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
        }

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy = null;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            // The only public and only validating setter in this class: on a change it stores the
            // text, runs Validate, then notifies.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            var validationError = default(string);
            SetValidationError("StereoTypeHierarchy", validationError);
        }
        #endregion
    }
}
