/*
 * Represents one requirement entry: its name, its stereotype name and id, its current state name,
 * id and icon bytes, a stereotype hierarchy text and a requirement id, all loaded from
 * SatisfiedRequirementViewData. Six properties have internal setters that only notify on change.
 * StereoTypeHierarchy and RequirementId have public setters that also run Validate. The three
 * EntityId properties decide whether to notify by comparing with EqualsIgnoreVersion.
 * CopyFromViewData loads all eight values, but CopyToViewData writes back RequirementId alone, and
 * GetObservedEntityIds reports every non-null id the entry holds.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(SatisfiedRequirementViewData))]
    public class SatisfiedRequirementViewModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
        private string _stereoTypeName;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _stereoTypeId;
        private EntityId _currentStateId;
        private string _stereoTypeHierarchy;
        private EntityId _requirementId;

        /// <summary>
        /// Name of the requirement (as the object is being used in that requirement)
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            // The setter is internal, so only code in this assembly can change the name. It skips
            // Validate and just notifies, and an equal value fires nothing.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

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

        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                // byte[] != compares references, so a fresh array holding identical bytes still
                // counts as a change and raises a notification.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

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
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // There is no equality guard before the assignment, so the field is replaced every
            // time, even when the notification below is skipped.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies when the id goes from null to a value, or when a non-null old id is not
                // EqualsIgnoreVersion-equal to the new one. A null-to-null assignment fires
                // nothing, and an id that EqualsIgnoreVersion reports equal to the old one
                // replaces it silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
            }
        }

        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                // This uses the same rule as StereoTypeId: a null-to-null assignment or an
                // EqualsIgnoreVersion-equal id updates the field without a PropertyChanged event.
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                    FirePropertyChanged("CurrentStateId");
            }
        }

        #endregion

        public SatisfiedRequirementViewModel()
        {
        }

        #region Validation

        /// <summary>
        /// This covers all eight properties, but only the StereoTypeHierarchy and RequirementId
        /// setters call it. Each check passes a null message.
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
            ValidateRequirementId();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
        }

        #endregion


        #region ViewModel overrides

        /// <summary>
        /// Values go through the setters, so each changed value notifies, and the last two
        /// assignments also revalidate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SatisfiedRequirementViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            StereoTypeId = data.StereoTypeId;
            CurrentStateId = data.CurrentStateId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            RequirementId = data.RequirementId;
        }

        /// <summary>
        /// Only RequirementId is copied back. The other seven values flow one way, from the view
        /// data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SatisfiedRequirementViewData)viewData;
            data.RequirementId = RequirementId;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order (own EntityId, stereotype, current state,
        /// requirement) and skips nulls. An entry with only a requirement id set therefore reports
        /// just that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
            if (RequirementId != null)
                yield return RequirementId;
        }
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // An equal hierarchy text returns early, so no revalidation or notification
                // happens.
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
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }
        public EntityId RequirementId
        {
            get
            {
                return _requirementId;
            }
            set
            {
                // Validate runs on every assignment, before the change check, so even an unchanged
                // id revalidates the whole entry.
                var oldValue = _requirementId;
                _requirementId = value;
                Validate();
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                    FirePropertyChanged("RequirementId");
            }
        }

        private void ValidateRequirementId()
        {
            string errorMessage = null;
            SetValidationError("RequirementId", errorMessage);
        }

        #endregion
    }
}
