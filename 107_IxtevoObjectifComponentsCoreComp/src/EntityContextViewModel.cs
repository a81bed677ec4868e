/*
 * Pairs EntityContextViewData with a validating view model that holds no state of its own:
 * Validate and both copy methods only cast the view data, and the only observed id is the
 * inherited EntityId, when it is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(EntityContextViewData))]
	public class EntityContextViewModel : ValidatingViewModel
	{
		public EntityContextViewModel()
		{
		}

		protected override void Validate()
  {
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			EntityContextViewData data = (EntityContextViewData)viewData;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			EntityContextViewData data = (EntityContextViewData)viewData;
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
