/*
 * Provides the view data service for TempFileViewData over untyped entities; copying from an
 * entity adds nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class TempFileViewDataService : EntityViewDataServiceBase<TempFileViewData, object>
	{
		/// <summary>
		/// The empty body copies no value from the source or parent entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, TempFileViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{
		}
	}
}
