/*
 * Maps any object to QueryCurrentElementStateViewData with a copy step that does nothing, so no
 * field is taken from the source entity and the view data holds only what the base class or
 * defaults give it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
public class QueryCurrentElementStateViewDataService : EntityViewDataServiceBase<QueryCurrentElementStateViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, QueryCurrentElementStateViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
