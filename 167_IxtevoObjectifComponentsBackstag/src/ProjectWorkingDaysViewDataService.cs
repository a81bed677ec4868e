/*
 * Maps a Project to and from view data that carries its name, its owner id and its working days as
 * a nested collection of WorkingDayViewData. CopyFromEntity reads the project through
 * EntityService and ViewDataServiceFactory. CopyToEntity stores the project and then syncs its
 * working-day list from the view data. CreateEntity builds a new project attached to an
 * organization, an owning element or the entity held inside a wrapper.
 */
using System;
using System.Collections.Generic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class ProjectWorkingDaysViewDataService : EntityViewDataServiceBase<ProjectWorkingDaysViewData, Project>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectWorkingDaysViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Grandchild counts are looked up only at the top level (depth 1) and handed to the nested
        // collection query; at any other depth null is passed.
        GrandChildCounts childCounts = null;
        if (depth == 1)
        {
          EntityId id = EntityService.GetEntityId(session, sourceEntity);
          childCounts = GetGrandChildCounts(session, id);
        }

        resultViewData.Name = sourceEntity.Name;
        // Working days are fetched through GetItems with the property name and the caller's
        // filter, and the result is then turned into view data.
        var workingDaysItems = GetItems<WorkingDay>(session, sourceEntity.WorkingDays, nameof(Project.WorkingDays), filter);
        resultViewData.WorkingDays = ViewDataServiceFactory.QueryViewDataCollection<WorkingDayViewData>(session, workingDaysItems, depth, filter, childCounts);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // With no project but a parent, only the owner id is set, taken from the parent; every
        // other field keeps its default.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectWorkingDaysViewData sourceViewData)
    {
      // The project is passed to the session before its owned working days are synced from the
      // view data list.
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.WorkingDays, sourceViewData.WorkingDays);
    }

    protected override bool IgnoreVersionConflicts => true;

    /// <summary>
    /// Organization is tested before IElement, so an Organization parent takes the
    /// ParentOrganization branch even if it is also an IElement.
    /// </summary>
    protected override Project CreateEntity(RiaSession session, object parentEntity)
    {
      Project result = null;
      if (parentEntity is Organization)
      {
        Organization organization = (Organization)parentEntity;
        result = new Project();
        result.ParentOrganization = organization;
      }
      else if (parentEntity is IElement)
      {
        IElement owner = (IElement)parentEntity;
        result = new Project();
        owner.AddItemToOwnedElements(result);
      }
      // Check if the parent object is wrapperd (ie encapsulated by another class)
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the method recurses on the inner instance; a parent that
        // matches none of the branches yields null.
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return result;
    }
  }
}
