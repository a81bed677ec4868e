/*
 * Fills cost category view data from either the live entity or one of its revisions. For a live
 * entity the owner id comes from its project. With no entity but a parent, the parent becomes the
 * owner. Revisions supply only the name and description.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class CostCategoryViewDataService : EntityAndRevisionViewDataServiceBase<CostCategoryViewData, CostCategory, CostCategoryRevision>
  {
    protected override void CopyFromEntity(RiaSession session, CostCategoryViewData resultViewData, object parentEntity, CostCategory sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Description = sourceEntity.Description;

        if (sourceEntity.Project != null)
        {
          // The owner id is set only when the category has a project; otherwise it keeps whatever
          // value the view data already had.
          resultViewData.OwnerEntityId = GetEntityId(session, sourceEntity.Project);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = GetEntityId(session, parentEntity);
      }
    }

    /// <summary>
    /// Revisions carry no project here, so OwnerEntityId is left untouched and only the two text
    /// fields are copied.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, CostCategoryViewData resultViewData, object parentEntity, CostCategoryRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Description = sourceEntity.Description;
      }
    }
  }
}
