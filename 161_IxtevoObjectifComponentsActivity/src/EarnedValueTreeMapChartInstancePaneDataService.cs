/*
 * Builds the pane data for an earned-value tree map chart instance. CopyFromEntity first asks
 * AgileEarnedValueService.CalculateTreeMapChart, invoked by name through ModelServiceFactory, for
 * a finished result and copies its name, value kinds and nodes. Only when that gives nothing does
 * it map the entity's own fields and query the node collection. CopyToEntity and CreateEntity
 * match the dialog service: three fields are written back and saved, and the chart is attached to
 * a package, an element or an unwrapped wrapper.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueTreeMapChartInstancePaneDataService : EntityViewDataServiceBase<ActivityViewDatas.EarnedValueTreeMapChartInstancePaneData, EarnedValueTreeMapChartInstance>
    {
		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.EarnedValueTreeMapChartInstancePaneData resultViewData, object parentEntity, EarnedValueTreeMapChartInstance sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<object> queryContainerEnumerable = new List<object>();
			if (sourceEntity != null)
			{
				// The service and method are passed as strings, but typeof and nameof derive them
				// from the real type and member, so they follow renames.
				string serviceName = typeof(AgileEarnedValueService).FullName;
				string methodName = nameof(AgileEarnedValueService.CalculateTreeMapChart);
				// The command receives only the entity, with empty view data and filter lists; the
				// as cast turns a result of any other type into null, which leads to the fallback
				// below.
				var result = ModelServiceFactory.ExecuteCommand(session, serviceName, methodName, sourceEntity, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as ActivityViewDatas.EarnedValueTreeMapChartInstancePaneData;
				if (result != null)
				{
					resultViewData.Name = result.Name;
					resultViewData.EarnedValueKind = result.EarnedValueKind;
					resultViewData.ColorIndicatorValueKind = result.ColorIndicatorValueKind;
					resultViewData.Nodes = result.Nodes;
					// Returning here skips the fallback, so on this path OwnerEntityId is left
					// unset and Nodes come only from the service result.
					return;
				}
			}
			if (sourceEntity != null)
			{
				// Grandchild counts are requested only when depth is exactly 1.
				if(depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.EarnedValueKind = sourceEntity.EarnedValueKind;
				resultViewData.ColorIndicatorValueKind = sourceEntity.ColorIndicatorValueKind;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			// Nodes are queried as EarnedValueTreeMapChartNodeViewData with the caller's depth and
			// filter, on both the entity and the no-entity branches.
			resultViewData.Nodes = ViewDataServiceFactory.QueryViewDataCollection<ActivityViewDatas.EarnedValueTreeMapChartNodeViewData>(session, queryContainerEnumerable, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, EarnedValueTreeMapChartInstance targetEntity, ActivityViewDatas.EarnedValueTreeMapChartInstancePaneData sourceViewData)
		{
			targetEntity.EarnedValueKind = sourceViewData.EarnedValueKind;
			targetEntity.ColorIndicatorValueKind = sourceViewData.ColorIndicatorValueKind;
			targetEntity.Instance.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override EarnedValueTreeMapChartInstance CreateEntity(RiaSession session, object parentEntity)
		{
			EarnedValueTreeMapChartInstance earnedValueTreeMapChartInstance = null;

			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Package = package
				};
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Instance = { Parent = element }
				};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				earnedValueTreeMapChartInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return earnedValueTreeMapChartInstance;
		}
    }
    
}
