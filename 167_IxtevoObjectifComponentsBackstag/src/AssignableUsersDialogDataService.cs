/*
 * Builds and saves the dialog data that lists a project's assignable users. Reading copies the
 * project's users, after filtering, into view data and records the owner's entity id. When no
 * project exists yet, the parent's id serves as the owner. Saving persists the project and then
 * matches its user list to the dialog's list. New projects are created under an organization or an
 * owning element, and a wrapped parent is unwrapped first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class AssignableUsersDialogDataService : EntityViewDataServiceBase<AssignableUsersDialogData, Project>
  {
    protected override void CopyFromEntity(RiaSession session, AssignableUsersDialogData resultViewData, object parentEntity, Project sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        GrandChildCounts childCounts = null;

        // Grandchild counts are fetched only at the top level (depth 1). At any other depth,
        // childCounts stays null when it is handed to the collection query below.
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          childCounts = GetGrandChildCounts(session, entityId);
        }

        IEnumerable<ProjectUser> assignableUsers = GetItems(session, sourceEntity.ProjectUsers, "ProjectUsers", filter);
        resultViewData.AssignableUsers = ViewDataServiceFactory.QueryViewDataCollection<AssignableUserViewData>(session, assignableUsers, depth,
          filter, childCounts);

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }

    protected override void CopyToEntity(RiaSession session, Project targetEntity, AssignableUsersDialogData sourceViewData)
    {
      // The project is put into the session before its nested users are matched against its
      // ProjectUsers collection.
      session.SaveOrUpdate(targetEntity);

      // delete, create or update nested assignable users
      ViewDataServiceFactory.SaveOwnedEntityList<ProjectUser, AssignableUserViewData>(session, targetEntity, targetEntity.ProjectUsers,
        sourceViewData.AssignableUsers);
    }

    protected override Project CreateEntity(RiaSession session, object parentEntity)
    {
      Project targetEntity = null;

      // A wrapper parent is unwrapped and the call repeats on the wrapped instance. A parent that
      // is neither an organization, an element nor a wrapper leaves targetEntity null, and null is
      // returned.
      if (parentEntity is Organization)
      {
        Organization parentOrganization = (Organization)parentEntity;
        targetEntity = new Project();
        targetEntity.ParentOrganization = parentOrganization;
      }
      else if (parentEntity is IElement)
      {
        IElement parentDomainElement = (IElement)parentEntity;
        targetEntity = new Project();
        parentDomainElement.AddItemToOwnedElements(targetEntity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return targetEntity;
    }
  }
}
