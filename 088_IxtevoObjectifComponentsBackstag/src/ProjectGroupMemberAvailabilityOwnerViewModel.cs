/*
 * Carries no data of its own. Validation is empty, both copy methods only cast the view data, and
 * the model observes its own entity id when one is set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(ProjectGroupMemberAvailabilityOwnerViewData))]
	public class ProjectGroupMemberAvailabilityOwnerViewModel : ValidatingViewModel
	{
		#region Validations

		protected override void Validate()
		{
		}
		#endregion Validations

		#region ViewModel Infrastructure
		/// <summary>
		/// The cast still throws InvalidCastException for view data of another type, even though no
		/// value is read from it.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityOwnerViewData tViewData = (ProjectGroupMemberAvailabilityOwnerViewData)viewData;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectGroupMemberAvailabilityOwnerViewData tViewData = (ProjectGroupMemberAvailabilityOwnerViewData)viewData;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion ViewModel Infrastructure
	}
}
