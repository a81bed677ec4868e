/*
 * Edits a stakeholder correlation relationship as flat values: a name, the ids of the from-side
 * and to-side stakeholders, a stereotype name and id, a query-only flag and a role.
 * CopyFromViewData loads all seven values through their setters. CopyToViewData writes the name,
 * both stakeholder ids, the stereotype id and the query-only flag into the view data. Most setters
 * call Validate, which runs one check per property, and each check passes null as its error.
 * GetObservedEntityIds reports this relationship's id together with every non-null referenced id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderCorrelationRshipViewData))]
    public class StakeholderCorrelationRshipViewModel : ValidatingViewModel
    {
        #region Name
        private string _name = null;
        public string Name
        {
            get
            {
                return _name;
            }
            // Validation and notification run only when the string changes, so assigning the same
            // name is a no-op.
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region CorrelationFromStakeholderId
        private EntityId _correlationFromStakeholderId = null;
        public EntityId CorrelationFromStakeholderId
        {
            get
            {
                return _correlationFromStakeholderId;
            }
            // The field is stored and Validate runs on every assignment, but the notification
            // fires only for null to non-null or when EqualsIgnoreVersion reports the old and new
            // ids as different. For example, swapping in an id that differs only in version
            // notifies no binding.
            set
            {
                var oldValue = _correlationFromStakeholderId;
                _correlationFromStakeholderId = value;
                Validate();
                if ((oldValue == null && _correlationFromStakeholderId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_correlationFromStakeholderId)))
                {
                    FirePropertyChanged("CorrelationFromStakeholderId");
                }
            }
        }
        #endregion
        #region CorrelationToStakeholderId
        private EntityId _correlationToStakeholderId = null;
        public EntityId CorrelationToStakeholderId
        {
            get
            {
                return _correlationToStakeholderId;
            }
            // Follows the same rule as the from-side id: store, validate, then notify only on a
            // change that ignores version. Null to null raises nothing.
            set
            {
                var oldValue = _correlationToStakeholderId;
                _correlationToStakeholderId = value;
                Validate();
                if ((oldValue == null && _correlationToStakeholderId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_correlationToStakeholderId)))
                {
                    FirePropertyChanged("CorrelationToStakeholderId");
                }
            }
        }
        #endregion

        public StakeholderCorrelationRshipViewModel() { }

        /// <summary>
        /// Runs one check per property in a fixed order, name through role, and each check writes
        /// its own validation entry.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateCorrelationFromStakeholderId();
            ValidateCorrelationToStakeholderId();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateRole();
        }

        private void ValidateStakeholderCorrelationRshipName()
        {
            string validationError = null;
            SetValidationError("StakeholderCorrelationRshipName", validationError);
        }

        private void ValidateCorrelationFromStakeholderId()
        {
            string validationError = null;
            SetValidationError("CorrelationFromStakeholderId", validationError);
        }

        private void ValidateCorrelationToStakeholderId()
        {
            string validationError = null;
            SetValidationError("CorrelationToStakeholderId", validationError);
        }
        /// <summary>
        /// Every value goes through a setter, so one load can run Validate several times, once for
        /// each validating setter that fires. StereoTypeName uses its internal setter, which does
        /// not validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderCorrelationRshipViewData data = (StakeholderCorrelationRshipViewData)viewData;

            Name = data.Name;

            CorrelationFromStakeholderId = data.CorrelationFromStakeholderId;

            CorrelationToStakeholderId = data.CorrelationToStakeholderId;

            StereoTypeName = data.StereoTypeName;

            StereoTypeId = data.StereoTypeId;

            IsQueryOnly = data.IsQueryOnly;

            Role = data.Role;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderCorrelationRshipViewData data = (StakeholderCorrelationRshipViewData)viewData;

            data.Name = this.Name;
            data.CorrelationFromStakeholderId = this.CorrelationFromStakeholderId;
            data.CorrelationToStakeholderId = this.CorrelationToStakeholderId;
            data.StereoTypeId = this.StereoTypeId;
            data.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in this order, skipping any that are null: own id, from-side id,
        /// to-side id, stereotype id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
{
            if (EntityId != null)
    {
                yield return EntityId;
            }
            if(CorrelationFromStakeholderId != null)
            {
                yield return CorrelationFromStakeholderId;
            }
            if(CorrelationToStakeholderId != null)
            {
                yield return CorrelationToStakeholderId;
            }
            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #region StereoTypeName
		private string _stereoTypeName = null;

        public string StereoTypeName
	    {
		    get
		    {
			    return _stereoTypeName;
		    }
		    // This setter is assembly-internal and, unlike the other setters in this class, does
		    // not call Validate; it notifies only when the name changes.
		    internal set
		    {
			    if(_stereoTypeName != value)
			    {
				    _stereoTypeName = value;
				    FirePropertyChanged("StereoTypeName");
			    }
		    }
	    }
        #region StereoTypeId

        private EntityId _stereoTypeId = null;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Follows the id pattern: store and validate on every assignment, and notify only for
            // null to non-null or when EqualsIgnoreVersion reports a difference.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion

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


        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        #endregion

        #region IsQueryOnly
        private bool _isQueryOnly =false;
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            // Only a real flip of the flag triggers Validate and the change notification.
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError("IsQueryOnly", validationError);
        }
        #endregion
        #region Role
        private string _role =null;
        public string Role
        {
            get
            {
                return _role;
            }
            // Works like Name: an unchanged role causes neither validation nor notification.
            set
            {
                if (_role != value)
                {
                    var oldValue = _role;
                    _role = value;
                    Validate();
                    FirePropertyChanged("Role");
                }
            }
        }

        private void ValidateRole()
        {
            string validationError = null;
            SetValidationError("Role", validationError);
        }
        #endregion
    }
}
