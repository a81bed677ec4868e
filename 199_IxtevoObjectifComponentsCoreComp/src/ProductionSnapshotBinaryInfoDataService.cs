/*
 * Provides the view data service for ProductionSnapshotBinaryInfoData over untyped entities; it
 * copies nothing from the entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ProductionSnapshotBinaryInfoDataService : EntityViewDataServiceBase<ProductionSnapshotBinaryInfoData, object>
	{
		/// <summary>
		/// The empty body leaves every field of the result as the base class produced it.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProductionSnapshotBinaryInfoData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
		}
	}
}
