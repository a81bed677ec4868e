using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// A data point holds no queried fields; its values come from the calculation result.
	/// </summary>
	public class StereoTypePerStateDataPointDataService : EntityViewDataServiceBase<StereoTypePerStateDataPointData, object>
	{
		protected override void CopyFromEntity(RiaSession session, StereoTypePerStateDataPointData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Les valeurs ne reposent pas sur une requête, mais sont peuplés à l'aide des valeurs retourné par le calcul associé (automatiquement par RIA)
		}
	}
}
