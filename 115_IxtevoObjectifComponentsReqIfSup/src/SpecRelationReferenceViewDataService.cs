/*
 * Converts between SpecRelationReference entities, their revisions and their view data, and
 * creates new references under a parent. Reading copies the ids and names of the referenced target
 * domain dependency and of its client element, server element and stereotype. The entity path also
 * fills the stereotype hierarchy and owner id, which the revision path leaves out. Writing
 * resolves the ids in the view data back to entities, sets them on the target domain dependency
 * and saves the reference. Creation works from the parent's type, unwrapping wrapper parents
 * before choosing how to attach the new reference.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecRelationReferenceViewDataService : EntityAndRevisionViewDataServiceBase<SpecRelationReferenceViewData, SpecRelationReference, SpecRelationReferenceRevision>
    {
        protected override void CopyFromEntity(RiaSession session, SpecRelationReferenceViewData resultViewData,
                                               object parentEntity, SpecRelationReference sourceEntity, System.Type entityType, int depth,
                                               IEnumerable<Filter> filter)
        {
            // Every field below is filled only when the matching related entity exists, so a
            // missing link leaves its view data fields unset.
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetDomainDependency != null)
                {
                    // The stereotype hierarchy is only filled when the target dependency has a stereotype.
                    if (sourceEntity.TargetDomainDependency.StereoType != null)
                    {
                        resultViewData.StereoTypeHierarchy = sourceEntity.TargetDomainDependency.StereoType.GetStereoTypeHierarchy(session);
                    }
                    resultViewData.TargetDomainDependencyId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency);
                    if (sourceEntity.TargetDomainDependency.ClientElement != null)
                    {
                        resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.ClientElement);
                        resultViewData.ClientElementName = sourceEntity.TargetDomainDependency.ClientElement.Name;
                    }
                    resultViewData.TargetDomainDependencyName = sourceEntity.TargetDomainDependency.Name;
                    if (sourceEntity.TargetDomainDependency.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.TargetDomainDependency.StereoType.Name;
                    }
                    if (sourceEntity.TargetDomainDependency.ServerElement != null)
                    {
                        resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.ServerElement);
                        resultViewData.ServerElementName = sourceEntity.TargetDomainDependency.ServerElement.Name;
                    }
                }
                // The owning relation group supplies the owner id; a reference without one gets
                // none.
                if (sourceEntity.RelationGroup != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RelationGroup);
                }
            }
            else
                if (parentEntity != null)
            {
                // A missing entity falls back to the parent's id as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, SpecRelationReferenceViewData resultViewData, object parentEntity, SpecRelationReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Fills the same dependency, client, server and stereotype fields as CopyFromEntity
            // but sets neither the stereotype hierarchy nor an owner id.
            if (sourceEntity != null)
            {
                if (sourceEntity.TargetDomainDependency != null)
                {
                    resultViewData.TargetDomainDependencyId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency);
                    if (sourceEntity.TargetDomainDependency.ClientElement != null)
                    {
                        resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.ClientElement);
                        resultViewData.ClientElementName = sourceEntity.TargetDomainDependency.ClientElement.Name;
                    }
                    resultViewData.TargetDomainDependencyName = sourceEntity.TargetDomainDependency.Name;
                    if (sourceEntity.TargetDomainDependency.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.TargetDomainDependency.StereoType.Name;
                    }
                    if (sourceEntity.TargetDomainDependency.ServerElement != null)
                    {
                        resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.TargetDomainDependency.ServerElement);
                        resultViewData.ServerElementName = sourceEntity.TargetDomainDependency.ServerElement.Name;
                    }
                }
            }
        }

        protected override SpecRelationReference CreateEntity(RiaSession session, object parentEntity, SpecRelationReferenceViewData sourceViewData)
        {
            // The overload below picks how to attach the reference from the parent's type; its
            // result is dereferenced next, so a parent it cannot handle, which yields null, throws
            // here.
            SpecRelationReference targetEntity = CreateEntity(session, parentEntity);
            targetEntity.Name = string.Empty;
            // The stereotype is the global one registered for the SpecRelationReference type, not
            // one taken from the view data.
            targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(SpecRelationReference));
            // The cast requires parentEntity to be a RelationGroup or null, so this path only
            // completes for relation group parents, where RelationGroup and SourceRelationGroup
            // end up holding the same group.
            targetEntity.SourceRelationGroup = (RelationGroup)parentEntity;
            return targetEntity;
        }

        protected override void CopyToEntity(RiaSession session, SpecRelationReference targetEntity, SpecRelationReferenceViewData sourceViewData)
        {
            // The three updates below change the target domain dependency itself, not fields of
            // the reference. When the lookup gives null, they are all skipped and the reference is
            // saved without a target.
            targetEntity.TargetDomainDependency = EntityService.QueryEntity<IDomainDependency>(session, sourceViewData.TargetDomainDependencyId);
            if (targetEntity.TargetDomainDependency != null)
            {
                targetEntity.TargetDomainDependency.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            }
            if (targetEntity.TargetDomainDependency != null)
            {
                targetEntity.TargetDomainDependency.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            }
            if (targetEntity.TargetDomainDependency != null)
            {
                targetEntity.TargetDomainDependency.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }
            // Only the reference is passed to SaveOrUpdate; the dependency changes above get no
            // save call of their own here.
            session.SaveOrUpdate(targetEntity);
        }

        protected override SpecRelationReference CreateEntity(RiaSession session, object parentEntity)
        {
            SpecRelationReference entity = null;
            // A relation group parent becomes the reference's RelationGroup, while an element
            // parent becomes the Parent of the wrapped Instance.
            if (parentEntity is RelationGroup)
            {
                RelationGroup parentRelGroup = (RelationGroup)parentEntity;
                entity = new SpecRelationReference(session);
                entity.RelationGroup = parentRelGroup;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new SpecRelationReference(session);
                entity.Instance.Parent = parentElement;
            }
            else
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper parent is unwrapped with GetInstance and run through these tests
                // again; a wrapper around an IElement, for example, ends in the IElement branch on
                // the second call.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null is returned when neither the parent nor its unwrapped instance matches; a null
            // parent itself never gets here, since it fails both is tests and throws at GetType.
            return entity;
        }
    }
}
