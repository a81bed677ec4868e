/*
 * Loads and saves the dialog data for a user board tile. CopyFromEntity gathers the tile's cached
 * content entries and the ViewType rows matching the kind of element the tile shows. It then
 * copies name, color, element and owner into the view data and builds both collections through
 * ViewDataServiceFactory. CopyToEntity writes edited values back, switching, renaming or clearing
 * the element, and saves through the session. CreateEntity attaches a new tile to a tile group or
 * an element, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class UserBoardTileDialogDataService : EntityViewDataServiceBase<UserBoardTileDialogData, UserBoardTile>
  {
    protected override void CopyFromEntity(RiaSession session, UserBoardTileDialogData resultViewData, object parentEntity, UserBoardTile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth-1);
      IEnumerable<ViewType> additionalViewTypes = new List<ViewType>();
      IEnumerable<UserBoardTileContentCache> existingUserBoardTileContentInfoViewDataSet = new List<UserBoardTileContentCache>();
      if (sourceEntity != null)
      {
      	existingUserBoardTileContentInfoViewDataSet = GetItems<UserBoardTileContentCache>(session, sourceEntity.UserBoardTileContentCaches, "UserBoardTileContentCaches", filter);
      }
      if (sourceEntity != null)
      {
        ISession nhSession = session.GetNHibernateSession();
        string viewTypeType = string.Empty;
        // The element's runtime type picks the ViewType.Type value to match; any other element
        // leaves viewTypeType at string.Empty, and the query still runs with it.
        if (sourceEntity.Element is Project)
        {
          viewTypeType = "ProjectTileContent";
        }
        else if (sourceEntity.Element is Organization)
        {
          viewTypeType = "OrganizationTileContent";
        }
        // Queries every ViewType whose Type equals viewTypeType directly through the NHibernate
        // session, without the request filter.
        additionalViewTypes = nhSession.CreateCriteria<ViewType>()
        .Add(Restrictions.Eq("Type", viewTypeType))
        .List<ViewType>();
      }
      if (sourceEntity != null)
      {
      	GrandChildCounts grandChildCounts = null;
        // Grandchild counts are fetched only at depth 1 and passed to the content collection
        // query; at other depths they stay null.
        if (depth == 1)
        {
          EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
        }
      	resultViewData.Name = sourceEntity.Instance.Name;
      	resultViewData.CustomColor = sourceEntity.CustomColor;
        if (sourceEntity.Element != null)
        {
          resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
          resultViewData.ElementName = sourceEntity.Element.Name;
        }
      	resultViewData.ExistingUserBoardTileContentInfo = ViewDataServiceFactory.QueryViewDataCollection<UserBoardTileContentInfoViewData>(session,existingUserBoardTileContentInfoViewDataSet, depth, filter, grandChildCounts);
      	if	(sourceEntity.UserBoardTileGroup != null)
      	{
      		resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoardTileGroup);
      	}
      }
      else if (parentEntity != null)
      {
      	resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      // Runs for a null tile too, where the collection is built from the empty initial list.
      resultViewData.AvailableViewTypes = ViewDataServiceFactory.QueryViewDataCollection<UserBoardViewTypeViewData>(session, additionalViewTypes, depth, filter);
    }
    
    protected override void CopyToEntity(RiaSession session, UserBoardTile targetEntity, UserBoardTileDialogData sourceViewData)
    {
      targetEntity.Instance.Name = sourceViewData.Name;
      targetEntity.CustomColor = sourceViewData.CustomColor;
      EntityId origElementId = targetEntity.Element == null ? null : EntityService.GetEntityId(session, targetEntity.Element);
      // A null ElementId clears the element. An id that differs ignoring version loads the new
      // element. An id equal under == keeps the element and saves the edited name. Any other case
      // throws a version conflict.
      if (sourceViewData.ElementId == null)
      {
        targetEntity.Element = null;
      }
      else if (!sourceViewData.ElementId.EqualsIgnoreVersion(origElementId))
      {
        // Only the element reference changes here; ElementName from the view data is not applied
        // to the newly loaded element.
        targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
      }
      else if (origElementId == sourceViewData.ElementId)
      {
        targetEntity.Element.Name = sourceViewData.ElementName;
        session.SaveOrUpdate(targetEntity.Element);
      }
      else
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }
      // The tile is saved last, after any element change, and is not saved at all when the
      // conflict is thrown.
      session.SaveOrUpdate(targetEntity);
    }

    protected override UserBoardTile CreateEntity(RiaSession session, object parentEntity)
    {
      UserBoardTile userBoardTile = null;
      // Tile groups and elements each get a new tile linked to them; a wrapper is unwrapped with
      // GetInstance and retried, and any other parent yields null.
      if (parentEntity is UserBoardTileGroup)
      {
      	UserBoardTileGroup parent = (UserBoardTileGroup)parentEntity;
        userBoardTile = new UserBoardTile(session);
      	userBoardTile.UserBoardTileGroup = parent;
      }
      else if (parentEntity is IElement)
      {
      	IElement parent = (IElement)parentEntity;
        userBoardTile = new UserBoardTile(session);
      	userBoardTile.Instance.Parent = parent;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        userBoardTile = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return userBoardTile;
    }
  }
}
