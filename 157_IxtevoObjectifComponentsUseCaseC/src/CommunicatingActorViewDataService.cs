/*
 * Maps a communicates relationship (an actor linked to an owner) to and from
 * CommunicatingActorViewData, for both live entities and revisions. The read methods copy the
 * actor's id, name and stereotype, and the live one also copies the owner's id. CopyToEntity
 * writes an edited view back: it fills defaults, then replaces or renames the actor and saves
 * through the session. CreateEntity builds a new relationship tied to an actor or an owning
 * element, unwrapping wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class CommunicatingActorViewDataService : EntityAndRevisionViewDataServiceBase<CommunicatingActorViewData, ICommunicatesRelationship, ICommunicatesRelationshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, CommunicatingActorViewData resultViewData, object parentEntity, ICommunicatesRelationship sourceEntity, 
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is filled only when the relationship, its actor and the actor's
            // stereotype all exist; otherwise StereoTypeHierarchy keeps whatever value the view
            // data already held.
            if (sourceEntity != null && sourceEntity.Actor != null && sourceEntity.Actor.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Actor.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                    resultViewData.ActorName = sourceEntity.Actor.Name;
                    if (sourceEntity.Actor.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Actor.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Actor.StereoType.Name;
                    }
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no relationship, the parent entity supplies the owner id. CopyToEntity
                // later reads this id to link a transient relationship to its use case; a null
                // parent leaves it unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ICommunicatesRelationship targetEntity, CommunicatingActorViewData sourceViewData)
        {
            // The use case is linked only for a transient relationship whose owner id names the
            // IUseCase type by full name; otherwise UseCase is left as it is.
            if (targetEntity.IsEntityTransient && sourceViewData.OwnerEntityId != null && 
                sourceViewData.OwnerEntityId.EntityTypeId == typeof(IUseCase).FullName)
            {
                targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.OwnerEntityId);
            }

            if (targetEntity.Name == null)
            {
                targetEntity.Name = String.Empty;
            }
            if (targetEntity.StereoType == null)
            {
                // A missing stereotype defaults to the global one for the entity's runtime type,
                // from GetType, rather than the interface type.
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }
            if (targetEntity.Actor != null)
            {
                // This runs before the actor is compared and possibly replaced below, so the view
                // data's stereotype lands on the actor held before the edit. A null StereoTypeId
                // is passed straight to QueryEntity.
                targetEntity.Actor.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }

            // The current actor's id is taken before any reassignment, so the branches below
            // compare the stored actor with the edited one.
            var actorId = targetEntity.Actor == null ? null : EntityService.GetEntityId(session, targetEntity.Actor);

            if (sourceViewData.ActorId == null)
            {
                targetEntity.Actor = null;
            }
            else if (!sourceViewData.ActorId.EqualsIgnoreVersion(actorId))
            {
                // The ids differ even when version is ignored, so the chosen actor is loaded and
                // replaces the old one; its name is not changed.
                targetEntity.Actor = EntityService.QueryEntity<IActor>(session, sourceViewData.ActorId);
            }
            else if (actorId == sourceViewData.ActorId)
            {
                // Same actor and the == comparison also holds: the edited name is written onto the
                // actor and saved.
                targetEntity.Actor.Name = sourceViewData.ActorName;
                session.SaveOrUpdate(targetEntity.Actor);
            }
            else
            {
                // Reached when the ids match ignoring version but fail ==, so the stored actor's
                // version differs from the one in the view data and the edit is rejected.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds; a wrapper is unwrapped and
        /// handed back to this method with the wrapped instance.
        /// </summary>
        protected override ICommunicatesRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ICommunicatesRelationship relationship = null;

            // IActor is tested first, so a parent that is both an actor and an element takes this
            // branch and becomes the Actor, with no ownership set.
            if (parentEntity is IActor)
            {
                var actor = (IActor)parentEntity;
                relationship = new ICommunicatesRelationship();
                relationship.Actor = actor;
            }
            else if (parentEntity is IElement)
            {
                var ownerElement = (IElement)parentEntity;
                relationship = new ICommunicatesRelationship();
                // For an element parent, the relationship is added to its owned elements and Actor
                // stays unset.
                ownerElement.AddItemToOwnedElements(relationship);
            }
            else if (parentEntity is IDomainEntityWrapper)
            {
                // Recursion unwraps nested wrappers; an unhandled inner instance still yields
                // null.
                relationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return relationship;
        }

        protected override void CopyFromEntityRevision(RiaSession session, CommunicatingActorViewData resultViewData, object parentEntity, ICommunicatesRelationshipRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Actor != null && sourceEntity.Actor.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Actor.StereoType.GetStereoTypeHierarchy(session);
            }

            // Unlike CopyFromEntity, this never sets OwnerEntityId. A null revision leaves the
            // view data unchanged even when a parent is given.
            if (sourceEntity != null)
            {
                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                    resultViewData.ActorName = sourceEntity.Actor.Name;
                    if (sourceEntity.Actor.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Actor.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Actor.StereoType.Name;
                    }
                }
            }
        }
    }
}
