/*
 * Converts between a class-extends relationship entity, or one of its revisions, and its semantic
 * view data. Reading copies the ids of the extending class, extended class, stereotype, extension
 * point and owner, plus the stereotype name. Writing copies back only the two classes and the
 * extension point, then saves the entity. When there is no source entity, the view data gets the
 * project's stereotype found by name and takes its owner from the parent. New relationships are
 * created under an element parent, and wrapped parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassDiagramClassExtendsRelationshipLinkSemanticViewDataService :
        EntityAndRevisionViewDataServiceBase<
            ClassDiagramClassExtendsRelationshipLinkSemanticViewData,
            EntityComponent.Entities.ClassExtendsRelationship,
            ClassExtendsRelationshipRevision
        >
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ClassDiagramClassExtendsRelationshipLinkSemanticViewData resultViewData,
            object parentEntity,
            EntityComponent.Entities.ClassExtendsRelationship sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            // With no entity, the view data is looked up by the stereotype named
            // "ClassExtendsRelationship", so a blank relationship offered for creation already
            // carries its default stereotype id.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = 
                    EntityService.GetEntityId
                    (
                        session, 
                        session.GetProject().GetStereoTypeByName(session, "ClassExtendsRelationship")
                    );

            }
            if (sourceEntity != null)
            {
                // Each reference is copied only when present, so an id the view data already holds
                // stays as it was when that reference is null.
                if (sourceEntity.ExtendingClass != null)
                {
                    resultViewData.ExtendingClassId = EntityService.GetEntityId(session, sourceEntity.ExtendingClass);
                }
                if (sourceEntity.ExtendedClass != null)
                {
                    resultViewData.ExtendedClassId = EntityService.GetEntityId(session, sourceEntity.ExtendedClass);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    // The name is copied with the id so the view can show the stereotype without a
                    // second lookup.
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.ClassExtensionPoint != null)
                {
                    resultViewData.ClassExtensionPointId = EntityService.GetEntityId(session, sourceEntity.ClassExtensionPoint);
                }
                if (sourceEntity.Owner != null)
                {
                    // Owner is filled from the entity itself here, and from the parent argument
                    // only when there is no entity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            EntityComponent.Entities.ClassExtendsRelationship targetEntity,
            ClassDiagramClassExtendsRelationshipLinkSemanticViewData sourceViewData
        )
        {
            // Query-only view data leaves the entity untouched and skips the save.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            // All three references are replaced from the view data ids; stereotype and owner are
            // never written back by this method.
            targetEntity.ExtendingClass = EntityService.QueryEntity<IClass>(session, sourceViewData.ExtendingClassId);
            targetEntity.ExtendedClass = EntityService.QueryEntity<IClass>(session, sourceViewData.ExtendedClassId);
            targetEntity.ClassExtensionPoint = EntityService.QueryEntity<ClassExtensionPoint>(session, sourceViewData.ClassExtensionPointId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override EntityComponent.Entities.ClassExtendsRelationship CreateEntity(
            RiaSession session, 
            object parentEntity,
            ClassDiagramClassExtendsRelationshipLinkSemanticViewData sourceViewData
        )
        {
            // Builds the parent-linked entity first, then sets the name and stereotype that the
            // two-argument overload leaves unset.
            var entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // Here the stereotype is found by the entity type, while the read path for a new item
            // finds it by name.
            entity.StereoType = session.GetProject().GetStereoTypeByType(session, typeof(EntityComponent.Entities.ClassExtendsRelationship));
            return entity;
        }

        protected override EntityComponent.Entities.ClassExtendsRelationship CreateEntity(
            RiaSession session,
            object parentEntity
        )
        {
            EntityComponent.Entities.ClassExtendsRelationship result = null;
            // An element parent becomes the new relationship's Parent. A wrapper is unwrapped and
            // the call recurses: a wrapper around an element reaches this first branch on the
            // second pass. Any other parent yields null. The parent must not be null, because the
            // wrapper test calls GetType on it.
            if (parentEntity is EntityComponent.Entities.IElement)
            {
                var p = (EntityComponent.Entities.IElement)parentEntity;
                result = new EntityComponent.Entities.ClassExtendsRelationship();
                result.Parent = p;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        /// <summary>
        /// Reads a stored revision with the same null-guarded copies as the live entity, but sets
        /// no owner and applies no defaults when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            ClassDiagramClassExtendsRelationshipLinkSemanticViewData resultViewData,
            object parentEntity,
            ClassExtendsRelationshipRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter
        )
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.ExtendingClass != null)
                {
                    resultViewData.ExtendingClassId = EntityService.GetEntityId(session, sourceEntity.ExtendingClass);
                }
                if (sourceEntity.ExtendedClass != null)
                {
                    resultViewData.ExtendedClassId = EntityService.GetEntityId(session, sourceEntity.ExtendedClass);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.ClassExtensionPoint != null)
                {
                    resultViewData.ClassExtensionPointId = EntityService.GetEntityId(session, sourceEntity.ClassExtensionPoint);
                }
            }
        }

    }
}
