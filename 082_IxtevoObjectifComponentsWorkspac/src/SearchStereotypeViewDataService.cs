/*
 * Maps stereotype entities to search view data and back within a RIA session, through the three
 * overrides of the generic entity/view-data service base. CopyFromEntity fills the view data from
 * a stereotype. When there is no stereotype, it sets only the owner id, taken from the parent.
 * CreateEntity builds a new stereotype attached to an organization or a project, and CopyToEntity
 * persists it through the session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
  public class SearchStereotypeViewDataService : EntityViewDataServiceBase<SearchStereotypeViewData, IStereoType>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      SearchStereotypeViewData resultViewData,
      object parentEntity,
      IStereoType sourceEntity,
      Type? entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter)
    {
      // A missing stereotype gives an empty hierarchy string rather than null.
      resultViewData.StereoTypeHierarchy = sourceEntity is null ? string.Empty : sourceEntity.GetStereoTypeHierarchy(session);
      if (sourceEntity is not null)
      {
        resultViewData.Name = sourceEntity.Name;
        resultViewData.ObjectiFType = sourceEntity.ObjectiFType;
        // An organization parent takes precedence over a project parent; with neither, the owner
        // id is left as it was.
        if (sourceEntity.ParentAsOrganization != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
        }
        else if (sourceEntity.ParentAsProject != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
        }
      }
      else if (parentEntity is not null)
      {
        // Without a source entity, as for a row not yet created, the owner is taken from the
        // parent passed in.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(
      RiaSession session,
      IStereoType targetEntity,
      SearchStereotypeViewData sourceViewData)
    {
      // Only persists the target entity through the session.
      session.SaveOrUpdate(targetEntity);
    }

    protected override IStereoType? CreateEntity(RiaSession session, object parentEntity)
    {
      IStereoType? entity = null;
      if (parentEntity is Objectif.Components.EntityComponent.Entities.Organization organization)
      {
        entity = new IStereoType { ParentAsOrganization = organization };
      }
      else if (parentEntity is Objectif.Components.EntityComponent.Entities.Project project)
      {
        entity = new IStereoType { ParentAsProject = project };
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // Wrapped parents are unwrapped and matched again, so a wrapper around an organization or
        // project is handled like the bare entity; any other parent type leaves the result null.
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}
