/*
 * Shows a project's summary on a value-streams detail pane: dates, total planned and actual costs,
 * currency, short name, status, identity, current state (icon, name, id), priority and whether it
 * has activities. CopyFromViewData fills every property from a
 * ValueStreamsViewProjectDetailViewData, while CopyToViewData writes back only CurrencyUnit.
 * Properties with public setters revalidate and then notify; those with internal setters only
 * notify on change. Validate runs fourteen per-property checks, each recording a null error.
 * GetObservedEntityIds lists up to three entity ids: the model's own, the project's and its
 * current state's.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	[ViewModel(typeof(ValueStreamsViewProjectDetailViewData))]

	public class ValueStreamsViewProjectDetailViewModel : ValidatingViewModel,
		BackstageComponent.BackstageViewModels.IValueStreamsDetailContentViewModel
	{
		public DateTime StartDate
		{
			get { return _startDate; }
			set
			{
				// DateTime equality compares ticks and ignores Kind. A value that differs only in
				// Kind therefore neither revalidates nor notifies.
				if (_startDate != value)
				{
					var oldValue = _startDate;
					_startDate = value;
					Validate();
					FirePropertyChanged("StartDate");
				}
			}
		}

		public DateTime EndDate
		{
			get { return _endDate; }
			set
			{
				if (_endDate != value)
				{
					var oldValue = _endDate;
					_endDate = value;
					Validate();
					FirePropertyChanged("EndDate");
				}
			}
		}

		public double TotalPlannedCosts
		{
			get { return _totalPlannedCosts; }
			set
			{
				// Only a changed total triggers the full Validate pass and then the notification.
				if (_totalPlannedCosts != value)
				{
					var oldValue = _totalPlannedCosts;
					_totalPlannedCosts = value;
					Validate();
					FirePropertyChanged("TotalPlannedCosts");
				}
			}
		}

		public double TotalActualCosts
		{
			get { return _totalActualCosts; }
			set
			{
				if (_totalActualCosts != value)
				{
					var oldValue = _totalActualCosts;
					_totalActualCosts = value;
					Validate();
					FirePropertyChanged("TotalActualCosts");
				}
			}
		}


		/// <summary>
		/// The order here has no dependencies, since every check records a null error independently
		/// of the others.
		/// </summary>
		protected override void Validate()
		{
			ValidateStartDate();
			ValidateEndDate();
			ValidateTotalPlannedCosts();
			ValidateTotalActualCosts();
			ValidateCurrencyUnit();
			ValidateProjectShortName();
			ValidateProjectStatus();
			ValidateProjectId();
			ValidateProjectName();
			ValidateProjectCurrentStateIcon();
			ValidateProjectCurrentStateName();
			ValidateProjectCurrentStateId();
			ValidateProjectPriority();
			ValidateHasActivities();
		}


		private void ValidateStartDate()
		{
			string startDateError = null;
			
			SetValidationError("StartDate", startDateError);
		}
		private void ValidateEndDate()
		{
			string endDateError = null;
			
			SetValidationError("EndDate", endDateError);
		}
		private void ValidateTotalPlannedCosts()
		{
			string totalPlannedCostsError = null;
			
			SetValidationError("TotalPlannedCosts", totalPlannedCostsError);
		}
		private void ValidateTotalActualCosts()
		{
			string totalActualCostsError = null;
			
			SetValidationError("TotalActualCosts", totalActualCostsError);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			ValueStreamsViewProjectDetailViewData valueStreamsViewProjectDetailViewData = (ValueStreamsViewProjectDetailViewData)viewData;
			
			// Seven of these assignments use validating setters: the two dates, the two totals,
			// CurrencyUnit, ProjectPriority and HasActivities. A full copy can therefore run
			// Validate up to seven times, while the internal-setter fields only notify.
			StartDate = valueStreamsViewProjectDetailViewData.StartDate;
			EndDate = valueStreamsViewProjectDetailViewData.EndDate;
			TotalPlannedCosts = valueStreamsViewProjectDetailViewData.TotalPlannedCosts;
			TotalActualCosts = valueStreamsViewProjectDetailViewData.TotalActualCosts;
			CurrencyUnit = valueStreamsViewProjectDetailViewData.CurrencyUnit;
			ProjectShortName = valueStreamsViewProjectDetailViewData.ProjectShortName;
			ProjectStatus = valueStreamsViewProjectDetailViewData.ProjectStatus;
			ProjectId = valueStreamsViewProjectDetailViewData.ProjectId;
			ProjectName = valueStreamsViewProjectDetailViewData.ProjectName;
			ProjectCurrentStateIcon = valueStreamsViewProjectDetailViewData.ProjectCurrentStateIcon;
			ProjectCurrentStateName = valueStreamsViewProjectDetailViewData.ProjectCurrentStateName;
			ProjectCurrentStateId = valueStreamsViewProjectDetailViewData.ProjectCurrentStateId;
			ProjectPriority = valueStreamsViewProjectDetailViewData.ProjectPriority;
			HasActivities = valueStreamsViewProjectDetailViewData.HasActivities;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for a different ViewData type, even though only
			// one value is written back.
			ValueStreamsViewProjectDetailViewData valueStreamsViewProjectDetailViewData = (ValueStreamsViewProjectDetailViewData)viewData;
			
			valueStreamsViewProjectDetailViewData.CurrencyUnit = CurrencyUnit;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Ids are yielded in a fixed order (own, project, current state) and null ids are
			// skipped, so the sequence holds zero to three ids. Equal ids are not removed.
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ProjectId != null)
			{
				yield return ProjectId;
			}

			if (ProjectCurrentStateId != null)
			{
				yield return ProjectCurrentStateId;
			}
		}


		public string CurrencyUnit
		{
			get { return _currencyUnit; }
			set
			{
				if (_currencyUnit != value)
				{
					var oldValue = _currencyUnit;
					_currencyUnit = value;
					Validate();
					FirePropertyChanged("CurrencyUnit");
				}
			}
		}

		public string ProjectShortName
		{
			get { return _projectShortName; }
			// The setter is internal, so only code in the same assembly can assign it. It raises a
			// notification on change but does not call Validate.
			internal set 
			{ 
				if (_projectShortName != value)
				{
					_projectShortName = value;
					FirePropertyChanged("ProjectShortName");
				}
			}
		}
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectStatusKind ProjectStatus
		{
			get { return _projectStatus; }
			internal set 
			{ 
				if (_projectStatus != value)
				{
					_projectStatus = value;
					FirePropertyChanged("ProjectStatus");
				}
			}
		}
		public EntityId ProjectId
		{
			get { return _projectId; }
			// The new id is stored first, and then a notification is raised when the id goes from
			// null to non-null, or when EqualsIgnoreVersion reports the old and new ids as
			// unequal. An id it treats as equal still replaces the stored one without notifying.
			internal set { var oldValue = _projectId; _projectId = value; if (oldValue == null && _projectId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)) { FirePropertyChanged("ProjectId"); } }
		}
		private void ValidateValueStreamProjectCurrencyUnit()
		{
			string valueStreamProjectCurrencyUnitError = null;
			
			SetValidationError("ValueStreamProjectCurrencyUnit", valueStreamProjectCurrencyUnitError);
		}
		private void ValidateValueStreamProjectShortName()
		{
			string valueStreamProjectShortNameError = null;
			
			SetValidationError("ValueStreamProjectShortName", valueStreamProjectShortNameError);
		}
		private void ValidateValueStreamProjectProjectStatus()
		{
			string valueStreamProjectProjectStatusError = null;
			
			SetValidationError("ValueStreamProjectProjectStatus", valueStreamProjectProjectStatusError);
		}
		private void ValidateValueStreamProjectId()
		{
			string valueStreamProjectIdError = null;
			
			SetValidationError("ValueStreamProjectId", valueStreamProjectIdError);
		}

		public string ProjectName
		{
			get { return _projectName; }
			internal set 
			{ 
				if (_projectName != value)
				{
					_projectName = value;
					FirePropertyChanged("ProjectName");
				}
			}
		}
		private void ValidateCurrencyUnit()
		{
			string currencyUnitError = null;
			
			SetValidationError("CurrencyUnit", currencyUnitError);
		}
		private void ValidateProjectShortName()
		{
			string projectShortNameError = null;
			
			SetValidationError("ProjectShortName", projectShortNameError);
		}
		public byte[] ProjectCurrentStateIcon
		{
			get { return _projectCurrentStateIcon; }
			internal set 
			{ 
				// Arrays compare by reference, so a new array with identical bytes still counts as
				// a change and notifies.
				if (_projectCurrentStateIcon != value)
				{
					_projectCurrentStateIcon = value;
					FirePropertyChanged("ProjectCurrentStateIcon");
				}
			}
		}
		private void ValidateProjectStatus()
		{
			string projectStatusError = null;
			
			SetValidationError("ProjectStatus", projectStatusError);
		}
		private void ValidateProjectId()
		{
			string projectIdError = null;
			
			SetValidationError("ProjectId", projectIdError);
		}
		public string ProjectCurrentStateName
		{
			get { return _projectCurrentStateName; }
			internal set 
			{ 
				if (_projectCurrentStateName != value)
				{
					_projectCurrentStateName = value;
					FirePropertyChanged("ProjectCurrentStateName");
				}
			}
		}
		public EntityId ProjectCurrentStateId
		{
			get { return _projectCurrentStateId; }
			// This follows the same store-then-compare rule as ProjectId, using
			// EqualsIgnoreVersion on the previous state id.
			internal set { var oldValue = _projectCurrentStateId; _projectCurrentStateId = value; if (oldValue == null && _projectCurrentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_projectCurrentStateId)) { FirePropertyChanged("ProjectCurrentStateId"); } }
		}

		public Int64? IndicatorColor
		{
			get
			{
				// It returns null in every state, so no performance colour is derived for a
				// project.
				return null;
			}
		}

		private void ValidateProjectName()
		{
			string projectNameError = null;
			
			SetValidationError("ProjectName", projectNameError);
		}
		private void ValidateCurrentStateIcon()
		{
			string currentStateIconError = null;
			
			SetValidationError("CurrentStateIcon", currentStateIconError);
		}
		private void ValidateCurrentStateName()
		{
			string currentStateNameError = null;
			
			SetValidationError("CurrentStateName", currentStateNameError);
		}
		private void ValidateCurrentStateId()
		{
			string currentStateIdError = null;
			
			SetValidationError("CurrentStateId", currentStateIdError);
		}
		private void ValidateProjectCurrentStateIcon()
		{
			string projectCurrentStateIconError = null;
			
			SetValidationError("ProjectCurrentStateIcon", projectCurrentStateIconError);
		}
		private void ValidateProjectCurrentStateName()
		{
			string projectCurrentStateNameError = null;
			
			SetValidationError("ProjectCurrentStateName", projectCurrentStateNameError);
		}
		private void ValidateProjectCurrentStateId()
		{
			string projectCurrentStateIdError = null;
			
			SetValidationError("ProjectCurrentStateId", projectCurrentStateIdError);
		}

		public string ProjectPriority
		{
			get { return _projectPriority; }
			// Unlike the other project fields with internal setters, this public setter runs
			// Validate before notifying.
			set
			{
				if (_projectPriority != value)
				{
					var oldValue = _projectPriority;
					_projectPriority = value;
					Validate();
					FirePropertyChanged("ProjectPriority");
				}
			}
		}
		private void ValidateProjectPriority()
		{
			string projectPriorityError = null;
			
			SetValidationError("ProjectPriority", projectPriorityError);
		}

		public bool HasActivities
		{
			get { return _hasActivities; }
			set
			{
				// A bool change in either direction runs the full Validate pass and then notifies.
				if (_hasActivities != value)
				{
					var oldValue = _hasActivities;
					_hasActivities = value;
					Validate();
					FirePropertyChanged("HasActivities");
				}
			}
		}
		private void ValidateHasActivities()
		{
			string hasActivitiesError = null;
			
			SetValidationError("HasActivities", hasActivitiesError);
		}

		private DateTime _startDate;
		private DateTime _endDate;
		private double _totalPlannedCosts;
		private double _totalActualCosts;
		private string _currencyUnit;
		private string _projectShortName;
		private ProjectStatusKind _projectStatus;
		private EntityId _projectId;
		private string _projectName;
		private byte[] _projectCurrentStateIcon;
		private string _projectCurrentStateName;
		private EntityId _projectCurrentStateId;
		private string _projectPriority;
		private bool _hasActivities;
	}
}
