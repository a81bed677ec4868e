/*
 * View model for a use case's represents link that carries no properties of its own: Validate does
 * nothing and the copy methods only cast the view data, throwing InvalidCastException on another
 * type. Only the entity's own id is observed, when set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(UseCaseRepresentsLinkViewData))]
	public class UseCaseRepresentsLinkViewModel : ValidatingViewModel
	{
		public UseCaseRepresentsLinkViewModel()
		{
		}
		
		protected override void Validate()
		{
			
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			
			UseCaseRepresentsLinkViewData useCaseRepresentsLink = (UseCaseRepresentsLinkViewData) viewData;
			
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			UseCaseRepresentsLinkViewData useCaseRepresentsLink = (UseCaseRepresentsLinkViewData) viewData;
			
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
