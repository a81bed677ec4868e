/*
 * Serves diagram-edge view data for internal block diagram links that show a satisfies-requirement
 * relationship, for both live entities and revisions. Reading copies edge geometry, label
 * settings, endpoint ids and stereotype, then nests the semantic relationship view data one depth
 * level lower and a label view at the same depth. Writing pushes these values back, inserts or
 * updates the nested semantic view data through the session, and saves the link last. Creation
 * attaches a new link to an internal block diagram wrapper or an element, unwrapping other
 * wrappers first. LoadExtendingEntities lets the block diagram window list these links as extra
 * edges of a diagram or of a diagram revision.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class InternalBlockDiagramSatisfiesReqLinkViewDataService :
        EntityAndRevisionViewDataServiceBase<InternalBlockDiagramSatisfiesReqLinkViewData, InternalBlockDiagramSatisfiesReqLink,
            InternalBlockDiagramSatisfiesReqLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramSatisfiesReqLinkViewData resultViewData,
            object parentEntity, InternalBlockDiagramSatisfiesReqLink sourceEntity, Type entityType,
            int depth,
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // The nested semantic view is loaded one level shallower and is clamped at zero: depth
            // 3 gives 2, while depth 1 and depth 0 both give 0.
            var childDepth = Math.Max(0, depth - 1);
            GrandChildCounts grandChildCounts = null;

            var parent = parentEntity;

            // Template case: only the global "InternalBlockDiagramSatisfiesReqLink" stereotype id
            // is preset, and the owner and nested views are initialised in the else branch.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId =
                    session.GetEntityId(session.GetGlobalStereoTypeByName("InternalBlockDiagramSatisfiesReqLink"));
            }

            if (sourceEntity != null)
            {
                // Grand-child counts are looked up by this link's entity id only at depth 1, where
                // childDepth is 0, and are handed to the nested query. At any other depth null is
                // passed.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                // Geometry and label settings are copied unconditionally, while the endpoints and
                // stereotype below are copied only when set.
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.Instance.Target);
                }

                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                // With no relationship the SatisfiesReqRship property keeps whatever value the
                // view data already had.
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SatisfiesReqRship = session.QueryViewData<InternalBlockDiagramSatisfiesReqLinkSemanticViewData>(sourceEntity.SatisfiesReqRship, childDepth, filter, grandChildCounts);
                }

                // The label view gets the full depth and the entity type rather than childDepth,
                // so it is read at the same level as the link.
                resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(sourceEntity.Instance, entityType, depth, filter);

                // The owner is the diagram holding the link, not the parent argument.
                if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                // No entity: the owner id comes from the parent, and both nested views are
                // initialised from that parent rather than queried. The semantic view uses
                // childDepth, the label view the full depth.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                resultViewData.SatisfiesReqRship = session.InitViewData<InternalBlockDiagramSatisfiesReqLinkSemanticViewData>(parent, childDepth, filter);
                resultViewData.LinkEdgeLabelView = session.InitViewData<LinkEdgeLabelViewData>(parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, InternalBlockDiagramSatisfiesReqLink targetEntity,
            InternalBlockDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            // All geometry and label fields are overwritten, with no null or query-only guard.
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;

            // Endpoints are always replaced by whatever QueryEntity returns for the stored node
            // ids.
            targetEntity.Instance.Source = session.QueryEntity<IDiagramElement>(sourceViewData.SourceNodeId);
            targetEntity.Instance.Target = session.QueryEntity<IDiagramElement>(sourceViewData.TargetNodeId);

            // A null nested view only clears the reference on the link; this code does not delete
            // the relationship entity itself.
            if (sourceViewData.SatisfiesReqRship == null)
            {
                targetEntity.SatisfiesReqRship = null;
            }
            else
            {
                // A transient nested view is inserted first, and the id it returns is used to load
                // the new relationship and attach it to the link.
                if (sourceViewData.SatisfiesReqRship.IsTransient)
                {
                    var newid = session.InsertViewData(sourceViewData.SatisfiesReqRship);
                    targetEntity.SatisfiesReqRship = session.QueryEntity<SatisfiesReqRship>(newid);
                }
                else
                {
                    // For an existing nested view the reference is swapped only when the link has
                    // none or points at a different id. The nested view data is then updated
                    // either way, so edits to the relationship reach the session too.
                    if (targetEntity.SatisfiesReqRship == null || sourceViewData.SatisfiesReqRship.EntityId != session.GetEntityId(targetEntity.SatisfiesReqRship))
                    {
                        targetEntity.SatisfiesReqRship = session.QueryEntity<SatisfiesReqRship>(sourceViewData.SatisfiesReqRship.EntityId);
                    }

                    session.UpdateViewData(sourceViewData.SatisfiesReqRship);
                }
            }

            // The link is saved only after the nested relationship has been inserted or updated
            // and attached.
            session.SaveOrUpdate(targetEntity);
        }

        protected override InternalBlockDiagramSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity,
            InternalBlockDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            // A new link starts with an empty name and the global
            // "InternalBlockDiagramSatisfiesReqLink" stereotype.
            var result = this.CreateEntity(session, parentEntity);
            result.Name = string.Empty;

            result.StereoType = session.GetGlobalStereoTypeByName("InternalBlockDiagramSatisfiesReqLink");

            return result;
        }

        protected override InternalBlockDiagramSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            InternalBlockDiagramSatisfiesReqLink result = null;
            // The diagram wrapper is matched by its full type-name string, so renaming or moving
            // that class would make this branch stop matching. A diagram parent is attached
            // through SetOwnerWrapper. An element parent becomes Instance.Parent. Any other
            // wrapper recurses with its unwrapped instance, and anything else yields null.
            if (parentEntity != null &&
                parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var owner = (AbstractDomainEntityWrapper)parentEntity;
                result = new InternalBlockDiagramSatisfiesReqLink(session);
                result.SetOwnerWrapper(owner);
            }
            else if (parentEntity is IElement)
            {
                var ownerElement = (IElement)parentEntity;
                result = new InternalBlockDiagramSatisfiesReqLink(session);
                result.Instance.Parent = ownerElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }


        /// <summary>
        /// Answers an extension-point query for the block diagram window's "AdditionalEdges" point.
        /// For each link found under the parent diagram or diagram revision, it yields the link
        /// paired with the view data type used to render it. The method is a lazy iterator, so
        /// nothing is queried until the result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
            RiaSession session,
            Type parentViewDataType,
            string extensionPointName,
            object parentEntity,
            IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var ownerWrapper = (AbstractDomainEntityWrapper)parentEntity;
                // The diagram's child wrappers of this link type are passed through GetItems
                // together with the filter and the "DiagramChildWrappers" name before being
                // yielded.
                foreach (var wrapper in (session.GetItems<InternalBlockDiagramSatisfiesReqLink>(
                        ownerWrapper.GetDiagramChildWrappers<InternalBlockDiagramSatisfiesReqLink>(session), "DiagramChildWrappers", filter)))
                {
                    yield return new KeyValuePair<object, Type>(wrapper, typeof(InternalBlockDiagramSatisfiesReqLinkViewData));
                }
            }
            // The revision branch is tested separately, but the parent's type name can match only
            // one of the two branches, so at most one of them yields.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")
            {
                var ownerWrapper = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var wrapper in (session.GetItems<InternalBlockDiagramSatisfiesReqLinkRevision>(
                    ownerWrapper.GetDiagramChildWrappers<InternalBlockDiagramSatisfiesReqLinkRevision>(session),
                    "DiagramChildWrappers", filter)))
                {
                    yield return new KeyValuePair<object, Type>(wrapper, typeof(InternalBlockDiagramSatisfiesReqLinkViewData));
                }
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session,
            InternalBlockDiagramSatisfiesReqLinkViewData resultViewData, object parentEntity,
            InternalBlockDiagramSatisfiesReqLinkRevision sourceEntity, int depth,
            System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Mirrors CopyFromEntity for revisions, with no template branch and no owner id. A
            // null revision leaves the view data untouched, and the label view is queried without
            // an entity type.
            var childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.Instance.Target);
                }
                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }


                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SatisfiesReqRship = session.QueryViewData<InternalBlockDiagramSatisfiesReqLinkSemanticViewData>(sourceEntity.SatisfiesReqRship, childDepth, filter, grandChildCounts);
                }

                resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(sourceEntity.Instance, depth, filter);
            }
        }
    }
}
