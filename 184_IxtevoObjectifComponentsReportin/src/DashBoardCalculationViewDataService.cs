/*
 * Describes a dashboard calculation object for the client: when the source implements
 * IDashBoardCalculation, its runtime type name and heaviness are copied, and any other source
 * leaves the view data unchanged.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
	public class DashBoardCalculationViewDataService : EntityViewDataServiceBase<DashBoardCalculationViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, DashBoardCalculationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var sourceCalculation = sourceEntity as IDashBoardCalculation;
			if (sourceCalculation != null)
			{ 
				// The runtime full type name is the same kind of name the chart and KPI services
				// pass to DashBoardCalculationFactory.
				resultViewData.CalculationFullTypeName = sourceCalculation.GetType().FullName;
				// The heaviness enum is sent as its numeric value.
				resultViewData.CalculationHeaviness = (long)sourceCalculation.HeavinessKind;
			}
		}
	}
}
