/*
 * Converts between a class-diagram link for an extends relationship, or a revision of that link,
 * and simple view data. The view data carries the link's waypoint string and edge join kind, the
 * linked relationship's id and stereotype, and the owning diagram. Writing first compares entity
 * versions and throws on a mismatch. It then copies the layout fields and sets the stereotype on
 * the linked relationship before saving. New links attach to a diagram or an element parent, and
 * wrappers are unwrapped first.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassDiagramClassExtendsRelationshipLinkSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<
            ClassDiagramClassExtendsRelationshipLinkSimpleViewData,
            ClassExtendsRelationshipLink,
            ClassExtendsRelationshipLinkRevision
        >
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ClassDiagramClassExtendsRelationshipLinkSimpleViewData resultViewData,
            object parentEntity,
            ClassExtendsRelationshipLink sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            if (sourceEntity != null)
            {
                // Layout values live on the link's Instance, which is read without a null check
                // and so must exist whenever the link does.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.ClassExtendsRelationship != null)
                {
                    if (sourceEntity.ClassExtendsRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ClassExtendsRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ClassExtendsRelationship.StereoType.Name;
                    }
                    // The relationship id is set even when the relationship has no stereotype.
                    resultViewData.ClassExtendsRelationshipId = EntityService.GetEntityId(session, sourceEntity.ClassExtendsRelationship);
                }
                if (sourceEntity.ClassDiagram != null)
                {
                    // The owner reported for a link is its diagram, not the relationship it draws.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram); ;
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            ClassExtendsRelationshipLink targetEntity,
            ClassDiagramClassExtendsRelationshipLinkSimpleViewData sourceViewData
        )
        {
            // The version check runs before any assignment, so a stale edit changes nothing. For
            // example, an entity at version 5 with view data carrying 4 throws at once.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            if (targetEntity.ClassExtendsRelationship != null)
            {
                // The stereotype is written onto the shared relationship, so it changes for every
                // link that shows that relationship. It is skipped when the link has no
                // relationship.
                targetEntity.ClassExtendsRelationship.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }
            // Only the link is passed to SaveOrUpdate, even though the stereotype change sits on
            // the relationship.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ClassExtendsRelationshipLink CreateEntity(RiaSession session, object parentEntity)
        {
            ClassExtendsRelationshipLink result = null;
            // A diagram is tested before the element case, so a diagram parent takes this branch
            // even if it also matches IElement.
            if (parentEntity is ClassDiagram)
            {
                var p = (ClassDiagram)parentEntity;
                result = new ClassExtendsRelationshipLink(session);
                result.ClassDiagram = p;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                var p = (EntityComponent.Entities.IElement)parentEntity;
                result = new ClassExtendsRelationshipLink(session);
                // For an element parent, the parent is set on the link's Instance rather than on
                // the link.
                result.Instance.Parent = p;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrapping and recursing means a wrapper around a diagram or an element ends in
                // one of the branches above. Any other type returns null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        /// <summary>
        /// Revision reads copy the same layout and relationship fields but set no owner, and a null
        /// revision leaves the view data as it is.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ClassDiagramClassExtendsRelationshipLinkSimpleViewData resultViewData,
            object parentEntity,
            ClassExtendsRelationshipLinkRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.ClassExtendsRelationship != null)
                {
                    if (sourceEntity.ClassExtendsRelationship.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ClassExtendsRelationship.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ClassExtendsRelationship.StereoType.Name;
                    }
                    resultViewData.ClassExtendsRelationshipId = EntityService.GetEntityId(session, sourceEntity.ClassExtendsRelationship);
                }
            }
        }
    }
}
