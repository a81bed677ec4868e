/*
 * Three view models for a replace-request dialog, each bound through ViewModelAttribute to a view
 * data type. Each copies its values in from that view data through the property setters and writes
 * them back out. Each holds one nested availabilities view model, which is obtained from
 * ViewModelFactory.GetOrCreate, registered as a child and given this instance as parent. Setters
 * re-run Validate and raise property-changed notifications. Entity id properties raise
 * notifications only when the id changes, with the version ignored. GetObservedEntityIds reports
 * the entity ids the instance depends on.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	/// <summary>
	/// Holds one user as seen from a resource pool: a relative availability, a name, two entity
	/// ids, a maximum remaining working time and a nested UserAvailabilitiesViewModel.
	/// </summary>
	[ViewModelAttribute(typeof(ReplaceRequestDialogResourcePoolUserViewData))]
	public class ReplaceRequestDialogResourcePoolUserViewModel : ValidatingViewModel
	{
        #region [ClassMemberDeclarations]

        private long _relativeAvailability = default;
		private UserAvailabilitiesViewModel _userAvailabilities = default;
		private String _name = default;
		private EntityId _databaseUserId = default;
		private EntityId _userId = default;
		private long _maxRemainingAvailableWorkingTime = default;

        #endregion

        #region [MemberAccessors]

        public long RelativeAvailability
		{
			get
			{
				return _relativeAvailability;
			}
			// The equality guard means assigning the current value neither re-validates nor
			// notifies, so repeated loads of the same data stay silent.
			set
			{
				if (_relativeAvailability != value)
				{
					long oldValue = _relativeAvailability;
					_relativeAvailability = value;
					Validate();
					FirePropertyChanged("RelativeAvailability");
				}
			}
		}
		public UserAvailabilitiesViewModel UserAvailabilities
		{
			get
			{
				return _userAvailabilities;
			}
			// Compares by reference, so a different instance with equal content still counts as a
			// change. A non-null new child is re-parented to this instance before validation and
			// notification run.
			set
			{
				if (_userAvailabilities != value)
				{
					_userAvailabilities = value;
					if (_userAvailabilities != null)
					{
						_userAvailabilities.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("UserAvailabilities");
				}
			}
		}

        #endregion

        #region [ClassOperations]

        /// <summary>
        /// Runs every per-property check in this fixed order, and each check reports its result
        /// through SetValidationError. Any setter that calls Validate refreshes the errors of all
        /// six properties, not only its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateRelativeAvailability();
            ValidateUserAvailabilities();
            ValidateUserId();
            ValidateName();
            ValidateDatabaseUserId();
            ValidateMaxRemainingAvailableWorkingTime();
        }
        
        public ReplaceRequestDialogResourcePoolUserViewModel()
        {
        }

        private void ValidateRelativeAvailability()
        {
        	// A string default is null, so this check currently reports no error for the property,
        	// as do the other Validate methods in this document.
        	string validationError = default;
        	SetValidationError("RelativeAvailability", validationError);
        }
        private void ValidateUserAvailabilities()
        {
        	string validationError = default;
        	SetValidationError("UserAvailabilities", validationError);
        }
        /// <summary>
        /// Extends the base child list with the availabilities view model, so code walking the tree
        /// from this instance also reaches that nested view model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_userAvailabilities);
            return children;
        }

        /// <summary>
        /// Restores a child by property name and writes the field directly, skipping the public
        /// setter. No Validate call and no property-changed notification happen here. Unknown names
        /// go to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
            	case "UserAvailabilities":
            		{
            			_userAvailabilities = (UserAvailabilitiesViewModel) childViewModel;
            			break;
            		}
            	default:
            		base.AddChild(childViewModel, propertyName);
            		break;
            }
            // Runs after both branches, so any child passed in, including one handled by the base
            // class, ends up parented to this instance.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the public setters, so each changed value re-validates and notifies in
        /// turn. UserId is set through its private setter here. The nested availabilities view
        /// model is resolved last, when the scalar values are already in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceRequestDialogResourcePoolUserViewData dataObject = (ReplaceRequestDialogResourcePoolUserViewData) viewData;
            RelativeAvailability  = dataObject.RelativeAvailability;
            Name  = dataObject.Name;
            DatabaseUserId  = dataObject.DatabaseUserId;
            MaxRemainingAvailableWorkingTime  = dataObject.MaxRemainingAvailableWorkingTime;
            UserId  = dataObject.UserId;
            // A missing nested view data clears the child to null. Otherwise the factory supplies
            // the view model for that data with this instance passed along.
            UserAvailabilities  = dataObject.UserAvailabilities != null ? ViewModelFactory.GetOrCreate<UserAvailabilitiesViewModel>(this, dataObject.UserAvailabilities) : null;
        }

        /// <summary>
        /// Writes back the scalar values and ids listed below, and converts the nested view model
        /// to its view data with GetViewData. A null child writes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ReplaceRequestDialogResourcePoolUserViewData dataObject = (ReplaceRequestDialogResourcePoolUserViewData) viewData;
        	dataObject.RelativeAvailability  = RelativeAvailability;
        	dataObject.Name  = Name;
        	dataObject.DatabaseUserId  = DatabaseUserId;
        	dataObject.UserId  = UserId;
            dataObject.UserAvailabilities  = UserAvailabilities != null ? UserAvailabilities.GetViewData<UserAvailabilitiesViewData>() : null;
        }

        /// <summary>
        /// A lazy iterator that yields the instance's own EntityId first, then UserId and
        /// DatabaseUserId, skipping any that are null. An instance with no ids set yields an empty
        /// sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;

            if (UserId != null) yield return UserId;
            if (DatabaseUserId != null) yield return DatabaseUserId;
        }

        #endregion

		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					String oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		public EntityId DatabaseUserId
		{
			get
			{
				return _databaseUserId;
			}
			// The field is always overwritten and Validate always runs, but a notification fires
			// only on a real id change. Example: if the old id and the new id differ only in
			// version, EqualsIgnoreVersion returns true, the field holds the newer version and no
			// "DatabaseUserId" event is raised. If the old id is null and the new one is not, the
			// event fires.
			set
			{
				EntityId oldValue = _databaseUserId;
				_databaseUserId = value;
				Validate();
				if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
				{
					FirePropertyChanged("DatabaseUserId");
				}
			}
		}
        public EntityId UserId
        {
            get
            {
                return _userId;
            }

            // Private, so outside code can read UserId but only this class can set it, as
            // CopyFromViewData does. Unlike the other setters, this one does not call Validate.
            private set
            {
                EntityId oldValue = _userId;
                _userId = value;
                if ((oldValue == null && _userId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }
        private void ValidateName()
        {
        	string validationError = default;
        	SetValidationError("Name", validationError);
        }
        private void ValidateDatabaseUserId()
        {
        	string validationError = default;
        	SetValidationError("DatabaseUserId", validationError);
        }
        private void ValidateUserId()
        {
        	string validationError = default;
        	SetValidationError("UserId", validationError);
        }
		/// <summary>
		/// Uses the same equality guard as RelativeAvailability: a changed value re-validates all
		/// properties and then notifies.
		/// </summary>
		public long MaxRemainingAvailableWorkingTime
		{
			get
			{
				return _maxRemainingAvailableWorkingTime;
			}
			set
			{
				if (_maxRemainingAvailableWorkingTime != value)
				{
					long oldValue = _maxRemainingAvailableWorkingTime;
					_maxRemainingAvailableWorkingTime = value;
					Validate();
					FirePropertyChanged("MaxRemainingAvailableWorkingTime");
				}
			}
		}
        private void ValidateMaxRemainingAvailableWorkingTime()
        {
        	string validationError = default;
        	SetValidationError("MaxRemainingAvailableWorkingTime", validationError);
        }
	}
	/// <summary>
	/// Pairs a user id with a nested ProjectUserAvailabilitiesViewModel. The class keeps the same
	/// child, validation and copy pattern as the resource pool user view model, with fewer values.
	/// </summary>
	[ViewModelAttribute(typeof(ReplaceRequestDialogAssignedProjectUserViewData))]
	public class ReplaceRequestDialogAssignedProjectUserViewModel : ValidatingViewModel
	{
        #region [ClassMemberDeclarations]

        private ProjectUserAvailabilitiesViewModel _projectUserAvailabilities = default;
		private EntityId _userId = default;

        #endregion

        #region [MemberAccessors]

		public ProjectUserAvailabilitiesViewModel ProjectUserAvailabilities
		{
			get
			{
				return _projectUserAvailabilities;
			}
			set
			{
				if (_projectUserAvailabilities != value)
				{
					_projectUserAvailabilities = value;
					if (_projectUserAvailabilities != null)
					{
						_projectUserAvailabilities.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ProjectUserAvailabilities");
				}
			}
		}

        #endregion

        #region [ClassOperations]

        /// <summary>
        /// Runs both checks on every validating setter call, child availabilities first and then
        /// UserId.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectUserAvailabilities();
            ValidateUserId();
        }
        
        public ReplaceRequestDialogAssignedProjectUserViewModel()
        {
        }

        private void ValidateProjectUserAvailabilities()
        {
        	string validationError = default;
        	SetValidationError("ProjectUserAvailabilities", validationError);
        }
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_projectUserAvailabilities);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
            	case "ProjectUserAvailabilities":
            		{
            			_projectUserAvailabilities = (ProjectUserAvailabilitiesViewModel) childViewModel;
            			break;
            		}
            	default:
            		base.AddChild(childViewModel, propertyName);
            		break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// UserId is assigned before the child, so its Validate and notification run while the
        /// previous availabilities child is still attached.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceRequestDialogAssignedProjectUserViewData dataObject = (ReplaceRequestDialogAssignedProjectUserViewData) viewData;
            UserId  = dataObject.UserId;
            ProjectUserAvailabilities  = dataObject.ProjectUserAvailabilities != null ? ViewModelFactory.GetOrCreate<ProjectUserAvailabilitiesViewModel>(this, dataObject.ProjectUserAvailabilities) : null;
        }

        /// <summary>
        /// Writes only the nested availabilities view data back into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ReplaceRequestDialogAssignedProjectUserViewData dataObject = (ReplaceRequestDialogAssignedProjectUserViewData) viewData;
            dataObject.ProjectUserAvailabilities  = ProjectUserAvailabilities != null ? ProjectUserAvailabilities.GetViewData<ProjectUserAvailabilitiesViewData>() : null;
        }

        /// <summary>
        /// Yields the own EntityId and then UserId, each only when non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;

            if (UserId != null) yield return UserId;
        }

        #endregion

        private void ValidateUserId()
        {
        	string validationError = default;
        	SetValidationError("UserId", validationError);
        }
		public EntityId UserId
		{
			get
			{
				return _userId;
			}
			// The value is stored and validated first, and the change test runs afterwards. A new
			// id that matches the old one apart from its version still replaces the stored
			// instance, but it raises no "UserId" notification.
			set
			{
				EntityId oldValue = _userId;
				_userId = value;
				Validate();
				if ((oldValue == null && _userId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
				{
					FirePropertyChanged("UserId");
				}
			}
		}
	}
	/// <summary>
	/// Describes a project user in the replace request: project user and user ids, a replaced
	/// working time with its TimeUnit, an available working time with its unit, a name, a database
	/// user id and nested project user availabilities.
	/// </summary>
	[ViewModelAttribute(typeof(ReplaceRequestDialogProjectUserViewData))]
	public class ReplaceRequestDialogProjectUserViewModel : ValidatingViewModel
	{
        #region [ClassMemberDeclarations]

        private EntityId _projectUserId = default;
		private EntityId _userId = default;
		private long _replacedWorkingTime = default;
		private TimeUnit _replacedWorkingTimeUnit = default;
		private ProjectUserAvailabilitiesViewModel _projectUserAvailabilities = default;
		private String _name = default;
		private EntityId _databaseUserId = default;

        #endregion

        #region [MemberAccessors]

		public EntityId ProjectUserId
		{
			get
			{
				return _projectUserId;
			}
			set
			{
				// Same pattern as the other id setters: store, validate, then notify only when the
				// id is different, with the version ignored.
				EntityId oldValue = _projectUserId;
				_projectUserId = value;
				Validate();
				if ((oldValue == null && _projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId)))
				{
					FirePropertyChanged("ProjectUserId");
				}
			}
		}
		public EntityId UserId
		{
			get
			{
				return _userId;
			}
			set
			{
				EntityId oldValue = _userId;
				_userId = value;
				Validate();
				if ((oldValue == null && _userId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userId)))
				{
					FirePropertyChanged("UserId");
				}
			}
		}
		public long ReplacedWorkingTime
		{
			get
			{
				return _replacedWorkingTime;
			}
			set
			{
				if (_replacedWorkingTime != value)
				{
					long oldValue = _replacedWorkingTime;
					_replacedWorkingTime = value;
					// The time and its unit are separate properties. Setting both (for example 8
					// and then a new unit) runs Validate and notifies once per property, and the
					// pair is briefly out of step between the two assignments.
					Validate();
					FirePropertyChanged("ReplacedWorkingTime");
				}
			}
		}
		public TimeUnit ReplacedWorkingTimeUnit
		{
			get
			{
				return _replacedWorkingTimeUnit;
			}
			set
			{
				if (_replacedWorkingTimeUnit != value)
				{
					TimeUnit oldValue = _replacedWorkingTimeUnit;
					_replacedWorkingTimeUnit = value;
					Validate();
					FirePropertyChanged("ReplacedWorkingTimeUnit");
				}
			}
		}
		/// <summary>
		/// The available working time and its unit are backed here. Their setters neither validate
		/// nor appear in Validate, CopyFromViewData or CopyToViewData, so they change only through
		/// direct assignment.
		/// </summary>
		private long _availableWorkingTime;
		private TimeUnit _availableWorkingTimeUnit;
		public long AvailableWorkingTime
		{
			get
			{
				return _availableWorkingTime;
			}
			set
			{
				// Only the equality guard and the notification, so a change never touches the
				// validation errors.
				if (_availableWorkingTime != value)
				{
					_availableWorkingTime = value;
					FirePropertyChanged("AvailableWorkingTime");
				}
			}
		}
		public TimeUnit AvailableWorkingTimeUnit
		{
			get
			{
				return _availableWorkingTimeUnit;
			}
			set
			{
				if (_availableWorkingTimeUnit != value)
				{
					_availableWorkingTimeUnit = value;
					FirePropertyChanged("AvailableWorkingTimeUnit");
				}
			}
		}
		public ProjectUserAvailabilitiesViewModel ProjectUserAvailabilities
		{
			get
			{
				return _projectUserAvailabilities;
			}
			set
			{
				// Reference comparison again: a different instance replaces the child and is
				// parented to this view model before validation and notification.
				if (_projectUserAvailabilities != value)
				{
					_projectUserAvailabilities = value;
					if (_projectUserAvailabilities != null)
					{
						_projectUserAvailabilities.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ProjectUserAvailabilities");
				}
			}
		}

        #endregion

        #region [ClassOperations]

        /// <summary>
        /// Covers seven properties in a fixed order. The two available working time properties have
        /// no check.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectUserId();
            ValidateUserId();
            ValidateReplacedWorkingTime();
            ValidateReplacedWorkingTimeUnit();
            ValidateProjectUserAvailabilities();
            ValidateName();
            ValidateDatabaseUserId();
        }
        
        public ReplaceRequestDialogProjectUserViewModel()
        {
        }

        private void ValidateProjectUserId()
        {
        	string validationError = default;
        	SetValidationError("ProjectUserId", validationError);
        }
        private void ValidateUserId()
        {
        	string validationError = default;
        	SetValidationError("UserId", validationError);
        }
        private void ValidateReplacedWorkingTime()
        {
        	string validationError = default;
        	SetValidationError("ReplacedWorkingTime", validationError);
        }
        private void ValidateReplacedWorkingTimeUnit()
        {
        	string validationError = default;
        	SetValidationError("ReplacedWorkingTimeUnit", validationError);
        }
        private void ValidateProjectUserAvailabilities()
        {
        	string validationError = default;
        	SetValidationError("ProjectUserAvailabilities", validationError);
        }
        /// <summary>
        /// Adds the project user availabilities child to the base list for tree traversal.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_projectUserAvailabilities);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
            	case "ProjectUserAvailabilities":
            		{
            			_projectUserAvailabilities = (ProjectUserAvailabilitiesViewModel) childViewModel;
            			break;
            		}
            	default:
            		base.AddChild(childViewModel, propertyName);
            		break;
            }
            // Every restored child is parented here, whichever branch handled it.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each setter call below may validate and notify. Name and DatabaseUserId are declared
        /// further down the class but are set here through their setters like the rest.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReplaceRequestDialogProjectUserViewData dataObject = (ReplaceRequestDialogProjectUserViewData) viewData;
            ProjectUserId  = dataObject.ProjectUserId;
            UserId  = dataObject.UserId;
            ReplacedWorkingTime  = dataObject.ReplacedWorkingTime;
            ReplacedWorkingTimeUnit  = dataObject.ReplacedWorkingTimeUnit;
            Name  = dataObject.Name;
            DatabaseUserId  = dataObject.DatabaseUserId;
            // The factory call runs only for non-null nested data. Null data detaches the current
            // child by setting it to null.
            ProjectUserAvailabilities  = dataObject.ProjectUserAvailabilities != null ? ViewModelFactory.GetOrCreate<ProjectUserAvailabilitiesViewModel>(this, dataObject.ProjectUserAvailabilities) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ReplaceRequestDialogProjectUserViewData dataObject = (ReplaceRequestDialogProjectUserViewData) viewData;
        	dataObject.ProjectUserId  = ProjectUserId;
        	dataObject.UserId  = UserId;
        	dataObject.ReplacedWorkingTime  = ReplacedWorkingTime;
        	dataObject.ReplacedWorkingTimeUnit  = ReplacedWorkingTimeUnit;
        	dataObject.Name  = Name;
        	dataObject.DatabaseUserId  = DatabaseUserId;
            // GetViewData converts the child back to its view data type, and a null child leaves
            // null in the view data.
            dataObject.ProjectUserAvailabilities  = ProjectUserAvailabilities != null ? ProjectUserAvailabilities.GetViewData<ProjectUserAvailabilitiesViewData>() : null;
        }

        /// <summary>
        /// Yields up to four ids in order: own EntityId, ProjectUserId, UserId, DatabaseUserId,
        /// skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;

            if (ProjectUserId != null) yield return ProjectUserId;
            if (UserId != null) yield return UserId;
            if (DatabaseUserId != null) yield return DatabaseUserId;
        }

        #endregion

		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				// String inequality compares by value, so assigning an equal string such as "Ann"
				// over "Ann" does nothing, while null to empty string counts as a change and
				// notifies.
				if (_name != value)
				{
					String oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
        private void ValidateName()
        {
        	string validationError = default;
        	SetValidationError("Name", validationError);
        }
		public EntityId DatabaseUserId
		{
			get
			{
				return _databaseUserId;
			}
			set
			{
				// The previous id is captured before overwriting so EqualsIgnoreVersion can
				// compare old and new after Validate has already run.
				EntityId oldValue = _databaseUserId;
				_databaseUserId = value;
				Validate();
				if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
				{
					FirePropertyChanged("DatabaseUserId");
				}
			}
		}
        private void ValidateDatabaseUserId()
        {
        	string validationError = default;
        	SetValidationError("DatabaseUserId", validationError);
        }
	}
}
