/*
 * Binds DeleteConflictEntityViewData to a view model that carries no fields of its own: validation
 * does nothing, both copy methods only cast the view data (throwing on a mismatched type) and copy
 * nothing, and only a non-null EntityId is observed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    [ViewModel(typeof(DeleteConflictEntityViewData))]
	public class DeleteConflictEntityViewModel : ValidatingViewModel
	{
		protected override void Validate()
		{
		}
        protected override void CopyFromViewData(ViewData viewData)
        {
			var deleteConflictEntityViewData = (DeleteConflictEntityViewData)viewData;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
			var deleteConflictEntityViewData = (DeleteConflictEntityViewData)viewData;
        }
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
    }
}
