/*
 * Keeps the editable state of one assigned project user: a display name, two entity ids and a
 * nested availabilities child view model. Each sits behind a property that re-runs validation and
 * raises a change notification. CopyFromViewData fills the properties from the matching view data
 * through those setters, and CopyToViewData writes them back, turning the child into its own view
 * data. The child can arrive through its setter or through AddChild, and either way this instance
 * becomes its parent. GetObservedEntityIds reports which entity ids the instance depends on.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ValueStreamUserDialogAssignedProjectUserViewData))]
	public class ValueStreamUserDialogAssignedProjectUserViewModel : ValidatingViewModel
	{
		private string _databaseUserFullName;
		private EntityId _databaseUserId;
		private EntityId _userId;
		private ProjectUserAvailabilitiesViewModel _projectUserAvailabilities;

		public string DatabaseUserFullName
		{
			get
			{
				return _databaseUserFullName;
			}
			set
			{
                if (_databaseUserFullName != value)
                {
                    string oldValue = _databaseUserFullName;
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged("DatabaseUserFullName");
                }
			}
		}

		public EntityId DatabaseUserId
		{
			get
			{
				return _databaseUserId;
			}
			set
			{
				EntityId oldValue = _databaseUserId;
				_databaseUserId = value;
				Validate();
				// Ids are compared while ignoring version. Setting an id for the same entity with
				// only a newer version stores it but raises no event, while a change from null to
				// any id does raise one. Validation has already run either way.
				if ((oldValue is null && _databaseUserId is object) ||
					(oldValue is object && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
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
			set
			{
				EntityId oldValue = _userId;
				_userId = value;
				Validate();
				if ((oldValue is null && _userId is object) ||
					(oldValue is object && !oldValue.EqualsIgnoreVersion(_userId)))
				{
					FirePropertyChanged("UserId");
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
                if (_projectUserAvailabilities != value)
                {
                    _projectUserAvailabilities = value;
                    // The parent link is set before validation and notification, so handlers
                    // already see the child attached; assigning null just clears the field.
                    if (_projectUserAvailabilities is object)
                    {
                        _projectUserAvailabilities.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ProjectUserAvailabilities");
                }
			}
		}

		public ValueStreamUserDialogAssignedProjectUserViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateDatabaseUserFullName();
			ValidateDatabaseUserId();
			ValidateUserId();
			ValidateProjectUserAvailabilities();
		}

		private void ValidateDatabaseUserFullName()
		{
			string errorMessage = null;

			SetValidationError("DatabaseUserFullName", errorMessage);
		}

		private void ValidateDatabaseUserId()
		{
			string errorMessage = null;

			SetValidationError("DatabaseUserId", errorMessage);
		}

		private void ValidateUserId()
		{
			string errorMessage = null;

			SetValidationError("UserId", errorMessage);
		}

		private void ValidateProjectUserAvailabilities()
		{
			string errorMessage = null;

			SetValidationError("ProjectUserAvailabilities", errorMessage);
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
				// Writing the field directly skips the setter, so no validation or change event
				// happens here. The parent link after the switch applies to every child, including
				// those handled by the base.
				case "ProjectUserAvailabilities": _projectUserAvailabilities = (ProjectUserAvailabilitiesViewModel)childViewModel; break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ValueStreamUserDialogAssignedProjectUserViewData data = (ValueStreamUserDialogAssignedProjectUserViewData)viewData;

			DatabaseUserFullName = data.DatabaseUserFullName;
			DatabaseUserId = data.DatabaseUserId;
			UserId = data.UserId;

			// Each assignment goes through its setter, so one copy may raise up to four change
			// events. A null child in the view data clears the property. Otherwise the factory
			// returns an existing or new view model for it, with this instance as parent.
			ProjectUserAvailabilities = data.ProjectUserAvailabilities is null ? null : ViewModelFactory.GetOrCreate<ProjectUserAvailabilitiesViewModel>(this, data.ProjectUserAvailabilities);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ValueStreamUserDialogAssignedProjectUserViewData data = (ValueStreamUserDialogAssignedProjectUserViewData)viewData;

			data.DatabaseUserFullName = DatabaseUserFullName;
			data.DatabaseUserId = DatabaseUserId;
			data.UserId = UserId;
			data.ProjectUserAvailabilities = ProjectUserAvailabilities is null ? null : ProjectUserAvailabilities.GetViewData<ProjectUserAvailabilitiesViewData>();
		}

		/// <summary>
		/// Yields lazily, so the ids are read at enumeration time. Null ids are skipped and equal
		/// ids are not merged, so the same id can appear twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (DatabaseUserId != null)
			{
				yield return DatabaseUserId;
			}

			if (UserId != null)
			{
				yield return UserId;
			}
		}

	}
}
