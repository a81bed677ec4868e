/*
 * Provides the view data service for ResultViewData over untyped entities; its copy step does
 * nothing.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ResultViewDataService : EntityViewDataServiceBase<ResultViewData, object>
	{
		/// <summary>
		/// No entity value reaches the view data from here.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ResultViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
