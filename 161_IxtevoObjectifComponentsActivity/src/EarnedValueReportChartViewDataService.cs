/*
 * Builds the earned value chart view data for a chart instance. It runs the
 * CalculateEarnedValueChart command of the earned value calculation service and copies the data
 * points, maximum, currency unit and name from the result. When that command yields no chart view
 * data, or there is no source, only the owner id is set and the data points become an empty
 * collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using EarnedValueChartInstance = Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	/// <summary>
	/// <para>
	/// Provides ViewData (de-)serialization for entities of type <see cref="ActivityEntityWrappers.EarnedValueChartInstance"/>.
	/// </para>
	///
	/// <para>
	/// The ViewData type is <see cref="EarnedValueReportChartViewData"/>.
	/// </para>
	/// </summary>
	public class EarnedValueReportChartViewDataService : EntityViewDataServiceBase<EarnedValueReportChartViewData, EarnedValueChartInstance>
	{
		#region EntityViewDataServiceBase<EarnedValueReportChartViewData,EarnedValueChartInstance> overrides

		protected override void CopyFromEntity(RiaSession session, EarnedValueReportChartViewData resultViewData, Object parentEntity, EarnedValueChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			Int32 childDepth = Math.Max(0, depth - 1);
			IEnumerable<Object> teste = new List<object>();

			if (sourceEntity != null)
			{
				// The command is located by service type name and method name, with the chart
				// instance as argument and no extra view data; the as cast turns any other result
				// into null.
				EarnedValueReportChartViewData ev = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.EarnedValueCalculationService", "CalculateEarnedValueChart", sourceEntity, new ViewData[] { }, filter) as EarnedValueReportChartViewData;

				if (ev != null)
				{
					resultViewData.EarnedValueReportDataPoints = ev.EarnedValueReportDataPoints;
					resultViewData.MaxValue = ev.MaxValue;
					resultViewData.CurrencyUnit = ev.CurrencyUnit;
					resultViewData.Name = ev.Name;
					// The stereotype hierarchy is read from the chart instance, not from the
					// command result.
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
					// Returning here skips the owner id and the fallback below, so a calculated
					// chart gets no OwnerEntityId from this method.
					return;
				}
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId ownerId = session.GetEntityId(sourceEntity);
					this.GetGrandChildCounts(session, ownerId);
				}

				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}

            // teste is always empty here, so this only produces an empty data point collection of
            // the expected type.
            resultViewData.EarnedValueReportDataPoints = ViewDataServiceFactory.QueryViewDataCollection<EarnedValueReportViewData>(session, teste, depth, filter);

		}

		#endregion
	}
}
