/*
 * Maps a UserBoardTileGroup entity to its view data and back. Reading copies the group name and
 * the id of its owning UserBoard. It also passes the group's tiles, after filtering, to
 * ViewDataServiceFactory, which builds the UserBoardTileViewData collection at the same depth.
 * Writing saves the group and then syncs its owned tile list from the view data. Creating a group
 * links it to the parent object it is given.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class UserBoardTileGroupViewDataService : EntityViewDataServiceBase<UserBoardTileGroupViewData, UserBoardTileGroup>
    {
        protected override void CopyFromEntity(RiaSession session, UserBoardTileGroupViewData resultViewData, object parentEntity,
          UserBoardTileGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);

            if( sourceEntity != null )
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only when depth is exactly 1. At any other depth,
                // counts stays null when it is handed to the tile collection below.
                if( depth == 1 )
                {
                    EntityId id = EntityService.GetEntityId( session, sourceEntity );
                    counts = GetGrandChildCounts( session, id );
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                // The tiles are read through GetItems under the property name "UserBoardTiles"
                // with the caller's filter before the view data collection is built from them.
                var properties = GetItems( session, sourceEntity.UserBoardTiles, "UserBoardTiles", filter );
                resultViewData.UserBoardTiles = ViewDataServiceFactory.QueryViewDataCollection<UserBoardTileViewData>( session, properties, depth, filter, counts );

                if( sourceEntity.UserBoard != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.UserBoard );
                }
            }
            else if( parentEntity != null )
            {
                // With no source entity, the owner id is taken from the parent object, so empty
                // view data still carries the id of the object it belongs to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
            }
        }

        protected override void CopyToEntity(RiaSession session, UserBoardTileGroup targetEntity, UserBoardTileGroupViewData sourceViewData)
        {
            // The group is saved first; SaveOwnedEntityList then reconciles the group's
            // UserBoardTiles with the tiles held in the view data.
            session.SaveOrUpdate( targetEntity );

            ViewDataServiceFactory.SaveOwnedEntityList( session, targetEntity, targetEntity.UserBoardTiles, sourceViewData.UserBoardTiles );
        }

        protected override UserBoardTileGroup CreateEntity(RiaSession session, object parentEntity)
        {
            UserBoardTileGroup result = null;

            // The type of the parent decides how the new group is attached. A UserBoard becomes
            // its board and an IElement becomes the parent of its Instance. A domain wrapper is
            // unwrapped with GetInstance and passed through these checks again, and any other
            // parent yields null.
            if( parentEntity is UserBoard )
            {
                UserBoard UserBoard = (UserBoard)parentEntity;
                result = new UserBoardTileGroup( session );
                result.UserBoard = UserBoard;
            }
            else if( parentEntity is IElement )
            {
                IElement parentElement = (IElement)parentEntity;
                result = new UserBoardTileGroup( session );
                result.Instance.Parent = parentElement;
            }
            else if( typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ) )
            {
                result = CreateEntity( session, ((IDomainEntityWrapper)parentEntity).GetInstance() );
            }

            return result;
        }
    }
}
