/*
 * Keeps the editable state of one project user entry: entity ids, a name, a replaced working time
 * with its unit, a portfolio flag and a nested availabilities child view model. Setters re-run
 * Validate, which calls eight per-property checks, and raise a change notification when the value
 * counts as changed. CopyFromViewData pulls values from the matching view data through those
 * setters, and CopyToViewData pushes them back, converting the child into its own view data. The
 * child's parent is set to this instance whenever it is assigned, and GetObservedEntityIds lists
 * the ids the entry depends on.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ValueStreamUserDialogProjectUserViewData))]
	public class ValueStreamUserDialogProjectUserViewModel : ValidatingViewModel
	{
		private EntityId _projectUserId;
		private EntityId _userId;
		private long _replacedWorkingTime;
		private TimeUnit _replacedWorkingTimeUnit;
		private string _name;
		private EntityId _databaseUserId;
		private ProjectUserAvailabilitiesViewModel _projectUserAvailabilities;
		private bool _isPortfolioProjectUser;

		public EntityId ProjectUserId
		{
			get
			{
				return _projectUserId;
			}
			set
			{
				EntityId oldValue = _projectUserId;
				_projectUserId = value;
				Validate();
				// The event fires only when the id moves from null to an id, or to an id that
				// EqualsIgnoreVersion rejects. For example, replacing an id with one for the same
				// entity at a later version updates the field and validates but stays silent.
				// Unlike the value-typed setters below, the field is written and Validate runs
				// even when nothing changed.
				if ((oldValue is null && _projectUserId is object) ||
					(oldValue is object && !oldValue.EqualsIgnoreVersion(_projectUserId)))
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
				if ((oldValue is null && _userId is object) ||
					(oldValue is object && !oldValue.EqualsIgnoreVersion(_userId)))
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
                // Plain value comparison: setting the same number again, such as 0 over the
                // default 0, does nothing at all, with no validation and no event.
                if (_replacedWorkingTime != value)
                {
                    long oldValue = _replacedWorkingTime;
                    _replacedWorkingTime = value;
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

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
                // String != compares contents, so an equal string held by a different instance is
                // ignored, while null and an empty string count as different.
                if (_name != value)
                {
                    string oldValue = _name;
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
			set
			{
				EntityId oldValue = _databaseUserId;
				_databaseUserId = value;
				Validate();
				if ((oldValue is null && _databaseUserId is object) ||
					(oldValue is object && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
				{
					FirePropertyChanged("DatabaseUserId");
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
                    // Attaching the parent before validation and the change event means listeners
                    // already see the child linked; assigning null only clears the field.
                    if (_projectUserAvailabilities is object)
                    {
                        _projectUserAvailabilities.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ProjectUserAvailabilities");
                }
			}
		}

		public bool IsPortfolioProjectUser
		{
			get
			{
				return _isPortfolioProjectUser;
			}
			set
			{
                if (_isPortfolioProjectUser != value)
                {
                    bool oldValue = _isPortfolioProjectUser;
                    _isPortfolioProjectUser = value;
                    Validate();
                    FirePropertyChanged("IsPortfolioProjectUser");
                }
			}
		}

		public ValueStreamUserDialogProjectUserViewModel()
		{
		}

		/// <summary>
		/// Runs every per-property check in a fixed order each time a setter reaches it, so a new
		/// property needs its check added here as well.
		/// </summary>
		protected override void Validate()
		{
			ValidateProjectUserId();
			ValidateUserId();
			ValidateReplacedWorkingTime();
			ValidateReplacedWorkingTimeUnit();
			ValidateName();
			ValidateDatabaseUserId();
			ValidateProjectUserAvailabilities();
			ValidateIsPortfolioProjectUser();
		}

		private void ValidateProjectUserId()
		{
			string errorMessage = null;

			SetValidationError("ProjectUserId", errorMessage);
		}

		private void ValidateUserId()
		{
			string errorMessage = null;

			SetValidationError("UserId", errorMessage);
		}

		private void ValidateReplacedWorkingTime()
		{
			string errorMessage = null;

			SetValidationError("ReplacedWorkingTime", errorMessage);
		}

		private void ValidateReplacedWorkingTimeUnit()
		{
			string errorMessage = null;

			SetValidationError("ReplacedWorkingTimeUnit", errorMessage);
		}

		private void ValidateName()
		{
			string errorMessage = null;

			SetValidationError("Name", errorMessage);
		}

		private void ValidateDatabaseUserId()
		{
			string errorMessage = null;

			SetValidationError("DatabaseUserId", errorMessage);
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
				// A direct field write bypasses the setter, so no validation or event happens.
				// Every other property name goes to the base, and the parent link below is applied
				// in both cases.
				case "ProjectUserAvailabilities": _projectUserAvailabilities = (ProjectUserAvailabilitiesViewModel)childViewModel; break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ValueStreamUserDialogProjectUserViewData data = (ValueStreamUserDialogProjectUserViewData)viewData;

			// Values are assigned through the setters in this order, so each can validate and
			// notify. Ids copied with only a different version stay silent but are still stored.
			ProjectUserId = data.ProjectUserId;
			UserId = data.UserId;
			ReplacedWorkingTime = data.ReplacedWorkingTime;
			ReplacedWorkingTimeUnit = data.ReplacedWorkingTimeUnit;
			Name = data.Name;
			DatabaseUserId = data.DatabaseUserId;

			// A null child in the view data clears the property. Otherwise the factory returns the
			// existing or a new availabilities view model owned by this entry, and the setter only
			// reacts if that instance differs by != from the current one.
			ProjectUserAvailabilities = data.ProjectUserAvailabilities is null ? null : ViewModelFactory.GetOrCreate<ProjectUserAvailabilitiesViewModel>(this, data.ProjectUserAvailabilities);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ValueStreamUserDialogProjectUserViewData data = (ValueStreamUserDialogProjectUserViewData)viewData;

			data.ProjectUserId = ProjectUserId;
			data.UserId = UserId;
			data.ReplacedWorkingTime = ReplacedWorkingTime;
			data.ReplacedWorkingTimeUnit = ReplacedWorkingTimeUnit;
			data.Name = Name;
			data.DatabaseUserId = DatabaseUserId;
			data.ProjectUserAvailabilities = ProjectUserAvailabilities is null ? null : ProjectUserAvailabilities.GetViewData<ProjectUserAvailabilitiesViewData>();
		}

		/// <summary>
		/// Lazy iterator that yields its own EntityId first, then the project user, user and
		/// database user ids, each only when non-null. With a null project user id and the rest
		/// set, it yields three ids, and duplicates are not filtered.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ProjectUserId != null)
			{
				yield return ProjectUserId;
			}

			if (UserId != null)
			{
				yield return UserId;
			}

			if (DatabaseUserId != null)
			{
				yield return DatabaseUserId;
			}
		}

		private void ValidateIsPortfolioProjectUser()
		{
			string errorMessage = null;

			SetValidationError("IsPortfolioProjectUser", errorMessage);
		}
	}
}
