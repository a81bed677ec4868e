using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	/// <summary>
	/// Group dialog data is not read from storage; every value comes from the linked calculation
	/// result.
	/// </summary>
	public class DashBoardGroupDialogDataService : EntityViewDataServiceBase<DashBoardGroupDialogData, System.Object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardGroupDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Toutes les valeurs sont complété par le retour du traitement (calcul) associé (Géré automatiquement par RIA)
		}
	}
}
