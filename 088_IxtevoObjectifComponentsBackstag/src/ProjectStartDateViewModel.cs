/*
 * Carries one project's id, name, start date and uuid between ProjectStartDateViewData and the
 * view, copying all four values in both directions. Every setter reruns Validate, whose
 * per-property checks each pass a null error. The project id is reported together with the view
 * model's own id in GetObservedEntityIds.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectStartDateViewData))]
	public class ProjectStartDateViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private Ixtevo.RiaFramework.RiaViewData.EntityId _projectId;

		private string _projectName;

		private DateTime _startDate;

		private Guid _projectUuid;

		public Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId
		{
			get
			{
				return _projectId;
			}
			// This setter has no equality guard: the value is always stored and Validate always
			// runs. PropertyChanged fires only when the id goes from null to a value, or changes
			// when version is ignored.
			set
			{
				Ixtevo.RiaFramework.RiaViewData.EntityId projectId = _projectId;
				_projectId = value;
				Validate();
				if (projectId == null && _projectId != null)
				{
					FirePropertyChanged("ProjectId");
				}
				else if (projectId != null && !projectId.EqualsIgnoreVersion(_projectId))
				{
					FirePropertyChanged("ProjectId");
				}
			}
		}

		public string ProjectName
		{
			get
			{
				return _projectName;
			}
			set
			{
				if (_projectName != value)
				{
					string projectName = _projectName;
					_projectName = value;
					Validate();
					FirePropertyChanged("ProjectName");
				}
			}
		}

		public DateTime StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				// DateTime equality compares ticks only, so a value that differs only in Kind
				// counts as unchanged and raises nothing.
				if (_startDate != value)
				{
					DateTime startDate = _startDate;
					_startDate = value;
					Validate();
					FirePropertyChanged("StartDate");
				}
			}
		}

		public ProjectStartDateViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateProjectId();
			ValidateProjectName();
			ValidateStartDate();
			ValidateProjectUuid();
		}

		private void ValidateProjectId()
		{
			string validationError = null;
			SetValidationError("ProjectId", validationError);
		}

		private void ValidateProjectName()
		{
			string validationError = null;
			SetValidationError("ProjectName", validationError);
		}

		private void ValidateStartDate()
		{
			string validationError = null;
			SetValidationError("StartDate", validationError);
		}

		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ProjectStartDateViewData projectStartDateViewData = (ProjectStartDateViewData)(object)viewData;
			// Because the ProjectId setter always validates, every load runs Validate at least
			// once. It runs once more for each other value that actually changed.
			ProjectId = projectStartDateViewData.ProjectId;
			ProjectName = projectStartDateViewData.ProjectName;
			StartDate = projectStartDateViewData.StartDate;
			ProjectUuid = projectStartDateViewData.ProjectUuid;
		}

		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			ProjectStartDateViewData projectStartDateViewData = (ProjectStartDateViewData)(object)viewData;
			projectStartDateViewData.ProjectId = ProjectId;
			projectStartDateViewData.ProjectName = ProjectName;
			projectStartDateViewData.StartDate = StartDate;
			projectStartDateViewData.ProjectUuid = ProjectUuid;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// A null ProjectId is skipped, so a view model without a project lists only its own
			// id, if it has one.
			if (ProjectId != null)
			{
				yield return ProjectId;
			}
		}

		public Guid ProjectUuid
		{
			get
			{
				return _projectUuid;
			}
			set
			{
				// Guid compares by value. The field starts as Guid.Empty, so assigning Guid.Empty
				// to a new instance does nothing.
				if (_projectUuid != value)
				{
					Guid projectUuid = _projectUuid;
					_projectUuid = value;
					Validate();
					FirePropertyChanged("ProjectUuid");
				}
			}
		}

		private void ValidateProjectUuid()
		{
			string validationError = null;
			SetValidationError("ProjectUuid", validationError);
		}
	}
}
