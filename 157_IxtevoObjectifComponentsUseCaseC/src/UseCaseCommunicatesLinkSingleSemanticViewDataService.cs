/*
 * Maps a communicates relationship between an actor and a use case to and from its view data, for
 * both the live entity and its stored revisions. CopyFromEntity fills the view data for reading
 * or, when no entity exists yet, prepares defaults for a new one. CopyToEntity writes edits back
 * after a version check and saves. CreateEntity makes a new relationship attached to its parent
 * before CopyToEntity fills it, and CopyFromEntityRevision reads the same fields from a revision
 * without setting owner or defaults.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseCommunicatesLinkSingleSemanticViewDataService  : EntityAndRevisionViewDataServiceBase<UseCaseCommunicatesLinkSingleSemanticViewData, ICommunicatesRelationship, ICommunicatesRelationshipRevision>
    {
        /// <summary>
        /// Referenced objects are copied as an entity id plus display name, so the view data
        /// carries no entity objects.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseCommunicatesLinkSingleSemanticViewData resultViewData, object parentEntity, ICommunicatesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // if source is null, then set some defaults
            if (sourceEntity == null)
            {
                // A new relationship gets the global stereotype looked up by the name
                // "CommunicatesRelationship" unless the user picks another.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("CommunicatesRelationship"));
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ActorCardinality = sourceEntity.ActorCardinality;
                resultViewData.UseCaseCardinality = sourceEntity.UseCaseCardinality;
                
                // Each reference is copied only when present; a missing stereotype, use case or
                // actor leaves the matching view data fields as they were.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                    resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                }
                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                    resultViewData.ActorName = sourceEntity.Actor.Name;
                }

                // Set owner
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity to read, the parent passed in becomes the owner the new
                // relationship will belong to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ICommunicatesRelationship targetEntity, UseCaseCommunicatesLinkSingleSemanticViewData sourceViewData)
        {
            // Query-only view data returns at once, with no version check, no property writes and
            // no save.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The entity's current version must equal the version the view data was read at;
            // otherwise a MultiUserException of kind EntityVersionConflict is thrown before
            // anything is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // When the client sent no stereotype, the global default is filled in on the view data
            // itself, so the lookup below uses it.
            if (sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("CommunicatesRelationship"));

            // Set simple properties
            targetEntity.Name = sourceViewData.Name;

            // Set entity reference properties
            targetEntity.Actor = EntityService.QueryEntity<IActor>(session, sourceViewData.ActorId);
            // References are reloaded from the session by the ids held in the view data.
            targetEntity.UseCase = EntityService.QueryEntity<IUseCase>(session, sourceViewData.UseCaseId);
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            targetEntity.ActorCardinality = sourceViewData.ActorCardinality;
            targetEntity.UseCaseCardinality = sourceViewData.UseCaseCardinality;

            // The save comes only after every property and reference has been assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null for a parent that is neither an actor, an element nor a wrapper; a null
        /// parent reaches GetType and throws.
        /// </summary>
        protected override ICommunicatesRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ICommunicatesRelationship createdEntity = null;
            // The actor test comes first, so a parent that is both an actor and an element only
            // gets the actor link and is not given the relationship as an owned element.
            if (parentEntity is IActor)
            {
                IActor parentIActor = (IActor)parentEntity;
                createdEntity = new ICommunicatesRelationship();
                createdEntity.Actor = parentIActor;
            }
            else if (parentEntity is IElement)
            {
                IElement parentIElement = (IElement)parentEntity;
                createdEntity = new ICommunicatesRelationship();
                parentIElement.AddItemToOwnedElements(createdEntity);
            } 
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats with the wrapped instance, which
                // then goes through the same type tests.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return createdEntity;
        }

        /// <summary>
        /// Mirrors the entity read but leaves the view data untouched when the revision is null,
        /// and sets no owner.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseCommunicatesLinkSingleSemanticViewData resultViewData, object parentEntity, ICommunicatesRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ActorCardinality = sourceEntity.ActorCardinality;
                resultViewData.UseCaseCardinality = sourceEntity.UseCaseCardinality;
                
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.UseCase != null)
                {
                    resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.UseCase);
                    resultViewData.UseCaseName = sourceEntity.UseCase.Name;
                }
                if (sourceEntity.Actor != null)
                {
                    resultViewData.ActorId = EntityService.GetEntityId(session, sourceEntity.Actor);
                    resultViewData.ActorName = sourceEntity.Actor.Name;
                }
            }
        }
    }
}
