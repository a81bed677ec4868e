/*
 * Holds the name of a group row among the availability view models and maps it to and from
 * ProjectGroupMemberAvailabilityGroupViewData. The setter revalidates and notifies only when the
 * name changes, and the model observes only its own entity id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectGroupMemberAvailabilityGroupViewData))]
	public class ProjectGroupMemberAvailabilityGroupViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				// Compared by value, so reassigning the same string is ignored.
				if (_name != value)
				{
					// Remove old values
					string oldName = _name;
					// Set new view model value
					_name = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		#endregion Properties

		#region Validations

		protected override void Validate()
		{
			ValidateName();
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError("Name", validationError);
		}
		#endregion Validations

		#region ViewModel Infrastructure
		/// <summary>
		/// Goes through the Name setter, so loading a name equal to the current one raises nothing.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityGroupViewData tViewData = (ProjectGroupMemberAvailabilityGroupViewData)viewData;
			Name = tViewData.Name;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityGroupViewData tViewData = (ProjectGroupMemberAvailabilityGroupViewData)viewData;
			tViewData.Name = Name;
		}

		/// <summary>
		/// Yields nothing while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion ViewModel Infrastructure
	}
}
