/*
 * Provides the view data service for VariationInfoData over untyped entities; its copy step is a
 * no-op.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class VariationInfoDataService : EntityViewDataServiceBase<VariationInfoData, object>
	{
		/// <summary>
		/// Nothing is transferred here, so the base class alone determines what the result holds.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, VariationInfoData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
		}
	}
}
