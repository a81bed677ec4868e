/*
 * Edits one project group membership of a user in a dialog: the group's id and name, and a
 * relative availability that must lie between 0 and 1. IsValid first calls
 * PropagateDialogValidation and then returns the base result. SelfAndChildrenAreValid returns the
 * base result alone. Only the availability and the group id are written back to view data; the
 * group name is read from view data but kept only here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectUserDialogProjectGroupMemberViewData))]
	public class ProjectUserDialogProjectGroupMemberViewModel : ValidatingViewModel
	{
		#region Properties

		private double _relativeAvailability;

		public double RelativeAvailability
		{
			get { return _relativeAvailability; }
			set
			{
				// Exact double comparison: assigning 0.5 over 0.5 is ignored, but assigning NaN
				// always counts as a change because NaN never equals itself.
				if (_relativeAvailability != value)
				{
					// Remove old values
					double oldRelativeAvailability = _relativeAvailability;
					// Set new view model value
					_relativeAvailability = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("RelativeAvailability");
				}
			}
		}

		private string _projectGroupName;

		public string ProjectGroupName
		{
			get { return _projectGroupName; }
			internal set
			{
				if (_projectGroupName != value)
				{
					// Set new view model value
					_projectGroupName = value;
					// Fire change listeners
					FirePropertyChanged("ProjectGroupName");
				}
			}
		}

		private EntityId _projectGroupId;

		public EntityId ProjectGroupId
		{
			get { return _projectGroupId; }
			// Validates on every assignment, but notifies only when the group id changes from null
			// or differs from the old one when version is ignored.
			set
			{
				// Remove old values
				EntityId oldProjectGroupId = _projectGroupId;
				// Set new view model value
				_projectGroupId = value;
				Validate();

				if ((oldProjectGroupId == null && _projectGroupId != null) || (oldProjectGroupId != null && !oldProjectGroupId.EqualsIgnoreVersion(_projectGroupId)))
				{
					// Fire change listeners
					FirePropertyChanged("ProjectGroupId");
				}
			}
		}

		#endregion Properties

		#region Additional Functionality

		public bool SelfAndChildrenAreValid
		{
			get { return base.IsValid; }
		}

		/// <summary>
		/// Reading this property runs PropagateDialogValidation each time. Code that wants the base
		/// result without that step can read SelfAndChildrenAreValid.
		/// </summary>
		public override bool IsValid
		{
			get 
			{
				PropagateDialogValidation();
				return base.IsValid; 
			}
		}

		/// <summary>
		/// Internal way for code in the assembly to assign the inherited OwnerEntityId.
		/// </summary>
		internal void SetOwnerEntityId(EntityId ownerEntityId)
		{
			OwnerEntityId = ownerEntityId;
		}

		#endregion Additional Functionality

		#region Validations

		protected override void Validate()
		{
			ValidateRelativeAvailability();
			ValidateProjectGroupName();
			ValidateProjectGroupId();
		}

		private void ValidateRelativeAvailability()
		{
			string validationError = null;

			// The bounds are inclusive: 0, 0.5 and 1 pass, while -0.1 or 1.2 get the localized
			// out-of-bounds message. NaN fails both comparisons and so passes.
			if (_relativeAvailability < 0 || _relativeAvailability > 1)
			{
				validationError = LocalizationService.Localize("ProjectGroupMember_Validation_RelativeAvailabilityOutOfBounds");
			}

			SetValidationError("RelativeAvailability", validationError);
		}
		private void ValidateProjectGroupName()
		{
			string validationError = null;

			SetValidationError("ProjectGroupName", validationError);
		}
		private void ValidateProjectGroupId()
		{
			string validationError = null;

			SetValidationError("ProjectGroupId", validationError);
		}
		#endregion Validations

		#region ViewModel Infrastructure
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectUserDialogProjectGroupMemberViewData tViewData = (ProjectUserDialogProjectGroupMemberViewData)viewData;
			RelativeAvailability = tViewData.RelativeAvailability;
			ProjectGroupName = tViewData.ProjectGroupName;
			ProjectGroupId = tViewData.ProjectGroupId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectUserDialogProjectGroupMemberViewData tViewData = (ProjectUserDialogProjectGroupMemberViewData)viewData;
			tViewData.RelativeAvailability = RelativeAvailability;
			tViewData.ProjectGroupId = ProjectGroupId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (ProjectGroupId != null)
				yield return ProjectGroupId;
		}

		#endregion ViewModel Infrastructure
	}
}
