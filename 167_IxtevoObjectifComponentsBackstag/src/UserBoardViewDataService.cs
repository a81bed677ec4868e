/*
 * Maps a UserBoard entity to its view data and back. Every read sets the first license expiration
 * date and the allocated client license count, whether or not an entity is given. With an entity,
 * the board's tile groups are filtered and handed to ViewDataServiceFactory, and the owner id
 * comes from the board's DatabaseUser. Writing saves the board and then syncs its owned tile
 * groups from the view data. Creating a board links it to a user, an element or an unwrapped
 * domain object.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class UserBoardViewDataService : EntityViewDataServiceBase<UserBoardViewData, UserBoard>
    {
        protected override void CopyFromEntity(RiaSession session, UserBoardViewData resultViewData, object parentEntity,
          UserBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextDepth = Math.Max(0, depth - 1);
            // The license values are set before the entity check, so they are present even when
            // sourceEntity is null.
            resultViewData.FirstExpirationTime = LicenseInfoService.GetLicenseExpirationDate();
            resultViewData.AllocatedClientLicenses = RiaService.AllocatedClientLicenses;

            if( sourceEntity != null )
            {
                GrandChildCounts counts = null;
                // Grandchild counts are fetched only at depth 1. At other depths, null is passed
                // with the tile groups.
                if( depth == 1 )
                {
                    EntityId id = EntityService.GetEntityId( session, sourceEntity );
                    counts = GetGrandChildCounts( session, id );
                }

                // The tile groups pass through GetItems under the property name
                // "UserBoardTileGroups" with the filter, then become a UserBoardTileGroupViewData
                // collection at the same depth.
                var UserBoardTileGroups = GetItems( session, sourceEntity.UserBoardTileGroups, "UserBoardTileGroups", filter );
                resultViewData.UserBoardTileGroups = ViewDataServiceFactory.QueryViewDataCollection<UserBoardTileGroupViewData>( session, UserBoardTileGroups, depth, filter, counts );
                if( sourceEntity.DatabaseUser != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.DatabaseUser );
                }
            }
            else if( parentEntity != null )
            {
                // With no source entity, the owner id is taken from the parent object.
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
            }
        }

        protected override void CopyToEntity(RiaSession session, UserBoard targetEntity, UserBoardViewData sourceViewData)
        {
            // The board is saved first; SaveOwnedEntityList then reconciles its
            // UserBoardTileGroups with the groups held in the view data.
            session.SaveOrUpdate( targetEntity );

            ViewDataServiceFactory.SaveOwnedEntityList( session, targetEntity, targetEntity.UserBoardTileGroups, sourceViewData.UserBoardTileGroups );
        }

        protected override UserBoard CreateEntity(RiaSession session, object parentEntity)
        {
            UserBoard result = null;

            // A DatabaseUser parent becomes the board's user and an IElement becomes the parent of
            // its Instance. A domain wrapper is unwrapped with GetInstance and checked again, and
            // any other parent yields null.
            if( parentEntity is DatabaseUser )
            {
                DatabaseUser dbUser = (DatabaseUser)parentEntity;
                result = new UserBoard( session );
                result.DatabaseUser = dbUser;
            }
            else if( parentEntity is IElement )
            {
                IElement parentElement = (IElement)parentEntity;

                result = new UserBoard( session );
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
