/*
 * Maps actor entities and actor revisions to ActorNodeActorViewData and back, by overriding the
 * hooks of EntityAndRevisionViewDataServiceBase. Reading copies the name, the stereotype id and
 * name, and the owner id. Writing checks the version, may schedule an automatic revision, then
 * stores the name and stereotype. CreateEntity builds a new actor attached to whichever kind of
 * parent it receives.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class ActorNodeActorViewDataService :
        EntityAndRevisionViewDataServiceBase<ActorNodeActorViewData, IActor, IActorRevision>
    {

        /// <summary>
        /// Fills view data from a live actor. With no actor but a parent, only OwnerEntityId is
        /// set, taken from the parent. With neither, the view data is left as it was.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActorNodeActorViewData resultViewData, object parentEntity, IActor sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ActorName = sourceEntity.Name;

                // Stereotype id and name are set together, or both stay at their defaults when the
                // actor has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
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
        }

        protected override void CopyToEntity(RiaSession session, IActor targetEntity, ActorNodeActorViewData sourceViewData)
        {
            // Query-only view data must not change the entity, so nothing is checked or saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // If the stored version differs from the version the client read, the write is refused
            // with a version conflict before any field is touched.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // A revision is requested only when the name actually changes. A change of stereotype
            // alone does not trigger one.
            if (targetEntity.Name != sourceViewData.ActorName)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
            }

            targetEntity.Name = sourceViewData.ActorName;
            // The stereotype is always reassigned by looking up the id from the view data in the
            // same session.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override IActor CreateEntity(RiaSession session, object parentEntity)
        {
            IActor result = null;

            // Branches are tested in order and the first match wins. A package sets Parent, a
            // pattern sets ParentAsPattern, and an element adds the actor to its owned elements.
            // Any other parent yields null.
            if (parentEntity is IPackage)
            {
                var parent = (IPackage)parentEntity;
                result = new IActor();
                result.Parent = parent;
            }
            else if (parentEntity is Pattern)
            {
                var parent = (Pattern)parentEntity;
                result = new IActor();
                result.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                result = new IActor();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapper for Element explicit!
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        // revision has no parentEntity
        protected override void CopyFromEntityRevision(RiaSession session, ActorNodeActorViewData resultViewData, object parentEntity, IActorRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // From a revision only the name and stereotype are copied. Unlike the live path, no
            // owner id is set.
            if (sourceEntity != null)
            {
                resultViewData.ActorName = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
