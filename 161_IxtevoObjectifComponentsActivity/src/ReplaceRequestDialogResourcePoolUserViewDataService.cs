/*
 * Maps a resource pool user to the replace request dialog view data and back. Reading copies the
 * relative availability, the user and database user ids, the database user's full name as Name and
 * the owner id, and nests the linked user's availabilities one depth level lower. Writing updates
 * the availability, then clears, swaps or edits the linked user depending on how the submitted
 * user id compares with the current one, throwing MultiUserException in the remaining case.
 * CreateEntity attaches a new entry to a resource pool or an element.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceRequestDialogResourcePoolUserViewDataService : RiaFramework.RiaServices.EntityViewDataServiceBase<ReplaceRequestDialogResourcePoolUserViewData, ResourcePoolUser>
    {
        protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ReplaceRequestDialogResourcePoolUserViewData resultViewData, object parentEntity, ResourcePoolUser sourceEntity, Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var decreasedDepth = Math.Max(0, depth - 1);

            // Availabilities are queried for the linked User rather than the pool entry, so an
            // entry without a user gets none.
            User sourceUser = null;

            if (sourceEntity != null)
            {
                sourceUser = sourceEntity.User;
            }
            if (sourceEntity != null)
            {
                // Query child counts only at top-level to compute grand-child information.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;

                if (sourceEntity.User != null)
                {
                    // Name and DatabaseUserId are set only when the user has a database user;
                    // otherwise they are left unset.
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                        resultViewData.Name = sourceEntity.User.DatabaseUser.FullName;
                    }

                    resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }

            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        
        if (sourceUser != null)
            {
            resultViewData.UserAvailabilities = ViewDataServiceFactory.QueryViewData<UserAvailabilitiesViewData>(session, sourceUser, decreasedDepth, filter);
        }
    }

    protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, ResourcePoolUser targetEntity, ReplaceRequestDialogResourcePoolUserViewData sourceViewData)
    {
            targetEntity.RelativeAvailability = sourceViewData.RelativeAvailability;
            

            // Id of the currently linked user, or null when none, compared below with the
            // submitted id to choose one of four paths.
            var oldUserId = targetEntity.User == null ? null : EntityService.GetEntityId(session, targetEntity.User);
            // A null submitted id unlinks the user without changing the old User.
            if (sourceViewData.UserId == null)
            {
                targetEntity.User = null;
            }
            else if (!sourceViewData.UserId.EqualsIgnoreVersion(oldUserId))
            {
                targetEntity.User = RiaFramework.RiaServices.EntityService.QueryEntity<User>(session, sourceViewData.UserId);
            }
            else if (oldUserId == sourceViewData.UserId)
            {
                var oldDatabaseUserId = targetEntity.User.DatabaseUser == null ? null : EntityService.GetEntityId(session, targetEntity.User.DatabaseUser);

                if (sourceViewData.DatabaseUserId == null)
                {
                    targetEntity.User.DatabaseUser = null;
                }
                else if (!sourceViewData.DatabaseUserId.EqualsIgnoreVersion(oldDatabaseUserId))
                {
                    targetEntity.User.DatabaseUser = RiaFramework.RiaServices.EntityService.QueryEntity<DatabaseUser>(session, sourceViewData.DatabaseUserId);
                }
                else if (oldDatabaseUserId == sourceViewData.DatabaseUserId)
                {
                    targetEntity.User.DatabaseUser.FullName = sourceViewData.Name;
                    session.SaveOrUpdate(targetEntity.User.DatabaseUser);
                }

                else
                {
                    // Reached when the database user ids match under EqualsIgnoreVersion but not
                    // under ==, and reported as an entity-deleted multi-user conflict.
                    throw new MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityDeleted);
                }

                session.SaveOrUpdate(targetEntity.User);
            }

            else
            {
                // Same conflict one level up: the user ids match ignoring version but not under
                // ==.
                throw new MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityDeleted);
            }
            // The pool entry is saved on every path that does not throw.
            session.SaveOrUpdate(targetEntity);
        }

    protected override ResourcePoolUser CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
            ResourcePoolUser newEntity = null;
            // A resource pool parent sets ResourcePool; any other element adds the entry to its
            // owned elements; wrappers recurse on their instance; anything else returns null.
            if (parentEntity is ResourcePool)
            {
                var resourcePool = (ResourcePool)parentEntity;
                newEntity = new ResourcePoolUser();
                newEntity.ResourcePool = resourcePool;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newEntity = new ResourcePoolUser();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }

    }
}
