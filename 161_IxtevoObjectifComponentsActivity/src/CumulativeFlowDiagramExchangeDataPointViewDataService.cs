/*
 * Converts cumulative flow diagram data points, each carrying a date and the per-state workload
 * text, between entity and exchange view data. Reading copies both fields and resolves the owner
 * from the point's parent element, or from the caller's parent when there is no point. Writing
 * copies both fields back and saves the point.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class CumulativeFlowDiagramExchangeDataPointViewDataService
    : EntityViewDataServiceBase<CumulativeFlowDiagramExchangeDataPointViewData, CumulativeFlowDiagramDataPoint>
  {
    protected override void CopyFromEntity( RiaSession session, CumulativeFlowDiagramExchangeDataPointViewData resultViewData, Object parentEntity, CumulativeFlowDiagramDataPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Date = sourceEntity.Date;
        resultViewData.StateNamesWithWorkload = sourceEntity.StateNamesWithWorkload;
        IElement parentElement = sourceEntity.ParentElement;
        if (parentElement != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentElement);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity( RiaSession session, CumulativeFlowDiagramDataPoint targetEntity, CumulativeFlowDiagramExchangeDataPointViewData sourceViewData)
    {
      targetEntity.Date = sourceViewData.Date;
      targetEntity.StateNamesWithWorkload = sourceViewData.StateNamesWithWorkload;
      session.SaveOrUpdate(targetEntity);
    }

    protected override CumulativeFlowDiagramDataPoint CreateEntity(RiaSession session, Object parentEntity)
    {
      CumulativeFlowDiagramDataPoint result = null;
      // Any IElement can own a point. A domain entity wrapper is unwrapped and fed back into this
      // same method, so nested wrappers are peeled one level per call, and a non-element inner
      // object yields null. The parent must be non-null, since the wrapper test calls GetType on
      // it.
      if (parentEntity is IElement)
      {
        IElement parentElement = (IElement)parentEntity;
        result = new CumulativeFlowDiagramDataPoint(session);
        result.ParentElement = parentElement;
      }
      else
        if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
