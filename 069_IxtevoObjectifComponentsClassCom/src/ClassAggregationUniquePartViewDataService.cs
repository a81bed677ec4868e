/*
 * Maps class aggregation unique parts, and their revisions, to and from view data. CopyFromEntity
 * and CopyFromEntityRevision read waypoints, label geometry, node and stereotype ids from the part
 * and its Instance, then query nested aggregation view data one depth level lower and edge-label
 * view data at the same depth. When there is no source part, CopyFromEntity builds empty nested
 * view data tied to the parent instead. CopyToEntity checks the version, writes the same fields
 * back, inserts or updates the nested aggregation and then saves the part. The CreateEntity
 * overloads choose how a new part is attached from the parent's type, then set its empty name and
 * stereotype.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class ClassAggregationUniquePartViewDataService : EntityAndRevisionViewDataServiceBase<ClassAggregationUniquePartViewData, ClassAggregationUniquePart, ClassAggregationUniquePartRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ClassAggregationUniquePartViewData resultViewData, object parentEntity, ClassAggregationUniquePart sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped so children never get a negative depth: depth 3 gives 2, while depth 1 and
            // depth 0 both give 0.
            int depthForChildren = System.Math.Max(0, depth - 1);

            // Only the branch with no source entity uses this, so nested aggregation view data is
            // initialised against the parent.
            object nodeForChildren = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed to the aggregation
                // query. At any other depth the query gets null.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;

                if (sourceEntity.UniqueClassNode != null)
                {
                    resultViewData.UniqueNodeId = session.GetEntityId(sourceEntity.UniqueClassNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                }

                if (sourceEntity.Aggregation != null)
                {
                    // The aggregation is queried one level lower than this part. For example,
                    // depth 2 asks for it at depth 1.
                    resultViewData.Aggregation = session.QueryViewData<ClassAggregationLinkSemanticViewData>(sourceEntity.Aggregation, depthForChildren,filter, grandChildCounts);
                }
                
                // Unlike the aggregation, the edge label keeps the full depth and also receives
                // the entity type. It is built from Instance, not from the part.
                resultViewData.UniqueEdgeLabelView = session.QueryViewData<UniqueEdgeLabelViewData>(sourceEntity.Instance, entityType, depth, filter);
                // OwnerEntityId is set here only when the part follows an aggregation shared part.
                // Otherwise it keeps whatever value the view data already had.
                if (sourceEntity.PreviousAggrSharedPart != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.PreviousAggrSharedPart);
                }
            }
            else
            {
                // With no entity, the view data describes a part not yet created. The owner comes
                // from the parent, and both nested view data objects start empty.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                resultViewData.Aggregation = session.InitViewData<ClassAggregationLinkSemanticViewData>(nodeForChildren, depthForChildren, filter);
                resultViewData.UniqueEdgeLabelView = session.InitViewData<UniqueEdgeLabelViewData>(parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ClassAggregationUniquePart targetEntity, ClassAggregationUniquePartViewData sourceViewData)
        {
            // Optimistic concurrency check. A version mismatch throws before any field is changed,
            // so a stale client cannot overwrite newer data.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // The name is always reset to an empty string and never taken from the view data.
            targetEntity.Name = "";
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
            targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
            targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
            targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;
            // The node reference is replaced on every save with whatever the session returns for
            // the stored id.
            targetEntity.UniqueClassNode = session.QueryEntity<ClassNode>(sourceViewData.UniqueNodeId);

            // A null aggregation in the view data detaches the existing one from the part.
            if (sourceViewData.Aggregation == null)
            {
                targetEntity.Aggregation = null;
            }
            else
            { 
                // A transient aggregation has no id yet, so it is inserted first and the entity is
                // then loaded by the new id.
                if (sourceViewData.Aggregation.IsTransient)
                {
                     EntityId entityId = session.InsertViewData(sourceViewData.Aggregation);
                     targetEntity.Aggregation = session.QueryEntity<IAggregation>(entityId);
                }
                else
                {
                    // The part is relinked only when it has no aggregation or its id differs. The
                    // nested update then runs in both cases, so edits to the aggregation are kept.
                    if (targetEntity.Aggregation == null || sourceViewData.Aggregation.EntityId != session.GetEntityId(targetEntity.Aggregation))
                    {
                        targetEntity.Aggregation = session.QueryEntity<IAggregation>(sourceViewData.Aggregation.EntityId);
                    }
                    session.UpdateViewData(sourceViewData.Aggregation);
                }
            }
            // Saved last, after the aggregation has been inserted or updated and linked.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Builds the part through the parent-based overload, then gives it an empty name and the
        /// stereotype the project finds under the name "ClassAggregationLink".
        /// </summary>
        protected override ClassAggregationUniquePart CreateEntity(RiaSession session, object parentEntity, ClassAggregationUniquePartViewData sourceViewData)
        {
            ClassAggregationUniquePart entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetProject().GetStereoTypeByName(session, "ClassAggregationLink");
            return entity;
        }
        /// <summary>
        /// Checks run in order and the first match wins. An aggregation shared part is set on the
        /// part itself, a generic shared edge part on its Instance, and an element as the Instance
        /// parent. A domain wrapper is unwrapped and retried, and any other parent yields null.
        /// </summary>
        protected override ClassAggregationUniquePart CreateEntity(RiaSession session, object parentEntity)
        {
            ClassAggregationUniquePart result = null;
            if (parentEntity is ClassAggregationSharedPart)
            {
                ClassAggregationSharedPart sharedPart = (ClassAggregationSharedPart)parentEntity;
                result = new ClassAggregationUniquePart(session);
                result.PreviousAggrSharedPart = sharedPart;
            }
            else if (parentEntity is IAbstractSharedEdgePart)
            {
                IAbstractSharedEdgePart sharedPart = (IAbstractSharedEdgePart)parentEntity;
                result = new ClassAggregationUniquePart(session);
                result.Instance.PreviousSharedPart = sharedPart;
            }
            else if (parentEntity is IElement)
            {
                IElement ownerElement = (IElement)parentEntity;
                result = new ClassAggregationUniquePart(session);
                result.Instance.Parent = ownerElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        #region EntityAndRevisionViewDataServiceBase<M,D> Overrides
        /// <summary>
        /// Mirrors CopyFromEntity for a revision. When the revision is null nothing is filled, and
        /// OwnerEntityId is never set here.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassAggregationUniquePartViewData resultViewData, object parentEntity, ClassAggregationUniquePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int depthForChildren = System.Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;
                if (sourceEntity.UniqueClassNode != null)
                {
                    resultViewData.UniqueNodeId = session.GetEntityId(sourceEntity.UniqueClassNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                }
                if (sourceEntity.Aggregation != null)
                {
                    resultViewData.Aggregation = session.QueryViewData<ClassAggregationLinkSemanticViewData>(sourceEntity.Aggregation, depthForChildren, filter, grandChildCounts);
                }
                // Unlike the entity path, no entity type is passed to the edge-label query.
                resultViewData.UniqueEdgeLabelView = session.QueryViewData<UniqueEdgeLabelViewData>(sourceEntity.Instance, depth, filter);
            }
        }
        #endregion
    }
}
