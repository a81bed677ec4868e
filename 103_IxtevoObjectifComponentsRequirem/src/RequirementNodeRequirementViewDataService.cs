/*
 * Converts a requirement, and its revisions, to view data for a requirement node, including a
 * nested collection of the relationships that satisfy it. Reading passes the relationships through
 * GetItems with the caller's filter, copies name, identifier, content, stereotype and current
 * state, and has the view data factory build the child view data. At depth 1 it also loads
 * grandchild counts for the factory. Writing requests an automatic revision when the name changes,
 * rejects stale versions with a multi-user exception, and then writes back only the name.
 * CreateEntity attaches a new requirement to a package, pattern or element parent, unwrapping
 * wrapper parents first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementNodeRequirementViewDataService : EntityAndRevisionViewDataServiceBase
        <RequirementNodeRequirementViewData, Requirement, RequirementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementNodeRequirementViewData resultViewData,
            object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<SatisfiesReqRship> satisfyingReqs = new List<SatisfiesReqRship>();

            if (sourceEntity != null)
            {
                // The relationships are narrowed by GetItems, using the property name
                // "SatisfiesReqRship" and the caller's filter, before they become child view data.
                satisfyingReqs = GetItems(session,
                    sourceEntity.SatisfiesReqRship, "SatisfiesReqRship", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only for the top-level node (depth 1). At any
                // other depth the factory receives null for them.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.RequirementName = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Content = sourceEntity.Content;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                // The same depth, filter and counts are passed on, so the children are built under
                // the same rules as this node.
                resultViewData.SatisfiesReqRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementSatisfiedByViewData>(session, satisfyingReqs, depth, filter, grandChildCounts);
                // The package takes precedence over a pattern parent. If both are null,
                // OwnerEntityId keeps its previous value.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session,
            Requirement targetEntity, RequirementNodeRequirementViewData sourceViewData)
        {
            // The name comparison comes before the version check and the query-only return. A
            // differing name therefore requests an automatic revision on commit even for
            // query-only view data, or when the version check then throws.
            if (targetEntity.Name != sourceViewData.RequirementName)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }
            // This is an optimistic concurrency check. For example, if the entity is at version 5
            // and the view data carries 4, the method throws an EntityVersionConflict and no field
            // is written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Query-only view data has been through the checks above but writes nothing.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // Only the name is written back. Identifier, content, stereotype and state in the view
            // data are not applied to the entity.
            targetEntity.Instance.Name = sourceViewData.RequirementName;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent type is tested in order: package, then pattern, then element, then wrapper. A
        /// parent matching several types takes the first branch, and a parent matching none yields
        /// null.
        /// </summary>
        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement newReq = null;
            if (parentEntity is IPackage)
            {
                var pack = parentEntity as IPackage;
                newReq = new Requirement(session);
                newReq.Package = pack;
            }
            else if (parentEntity is Pattern)
            {
                Pattern containerPattern = parentEntity as Pattern;
                newReq = new Requirement(session);
                newReq.ParentAsPattern =  containerPattern;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = parentEntity as IElement;
                newReq = new Requirement(session);
                // An element parent is stored on the underlying instance's Parent, whereas package
                // and pattern parents use the requirement's own properties.
                newReq.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                 // A wrapper is unwrapped through GetInstance and the inner object is run through
                 // the same type tests.
                 newReq = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newReq;
        }

        /// <summary>
        /// Reads a requirement revision the same way CopyFromEntity reads a requirement, except
        /// that it sets no owner id and leaves the view data untouched when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            RequirementNodeRequirementViewData resultViewData, object parentEntity,
            RequirementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<SatisfiesReqRshipRevision> satisfyingReqs = new List<SatisfiesReqRshipRevision>();

            if (sourceEntity != null)
            {
                satisfyingReqs = GetItems(session,
                    sourceEntity.SatisfiesReqRship, "SatisfiesReqRship", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild counts here are looked up by the id of the revision itself,
                    // not by the id of the live requirement.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.RequirementName = sourceEntity.Instance.Name;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Content = sourceEntity.Content;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
                }
                resultViewData.SatisfiesReqRships = ViewDataServiceFactory.QueryViewDataCollection<RequirementSatisfiedByViewData>(session, satisfyingReqs, depth, filter, grandChildCounts);
            }
        }
    }
}
