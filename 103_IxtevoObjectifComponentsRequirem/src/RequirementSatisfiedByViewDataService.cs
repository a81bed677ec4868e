/*
 * Fills the view data for the element that satisfies a requirement, from either a live
 * SatisfiesReqRship or a SatisfiesReqRshipRevision snapshot. Both paths take the same steps, so
 * live and historical views end up with matching fields. The base class picks which override runs.
 * Neither override writes to an entity, so this service only reads. Fields keep their defaults
 * when the link or its element is missing, and the three stereotype fields stay empty when the
 * element has no stereotype.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
  /// <summary>
  /// The "requirement side" of a satisfies link, as a requirement node shows it: the element that
  /// satisfies the requirement, with its stereotype.
  /// </summary>
  public class RequirementSatisfiedByViewDataService : EntityAndRevisionViewDataServiceBase<RequirementSatisfiedByViewData, SatisfiesReqRship, SatisfiesReqRshipRevision>
  {
    /// <summary>
    /// A null link, or a link without an element, leaves the view data untouched. Otherwise the id
    /// and name come from the element, and the stereotype id, name and hierarchy come from its
    /// stereotype only when it has one.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, RequirementSatisfiedByViewData resultViewData, object parentEntity, SatisfiesReqRship sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null && sourceEntity.Element != null)
      {
        resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
        resultViewData.Name = sourceEntity.Element.Name;
        if (sourceEntity.Element.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
          resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
        }
      }
    }

    /// <summary>
    /// Mirrors CopyFromEntity step for step on the revision; keep the two in step when changing
    /// either, or live and historical views will show different fields.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, RequirementSatisfiedByViewData resultViewData, object parentEntity, SatisfiesReqRshipRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null && sourceEntity.Element != null)
      {
        resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
        resultViewData.Name = sourceEntity.Element.Name;
        if (sourceEntity.Element.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
          resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
        }
      }
    }
  }
}
