/*
 * Maps a use case diagram edge (UseCaseSatisfiesReqLink) to and from its view data, and also reads
 * its revisions. The mapped data covers the layout fields (label visibility, positions, anchors,
 * waypoints and join kind), the IDs of the source and target nodes, the stereotype, a nested
 * semantic view data for the link's SatisfiesReqRship, and an edge label view. Reading passes a
 * depth reduced by one to the nested semantic view data and computes grand child counts only at
 * the last level. Writing copies the layout back, resolves both nodes by ID, then inserts,
 * reattaches or clears the nested relationship before saving. LoadExtendingEntities offers these
 * links as additional edges of a use case diagram window, for a diagram or a diagram revision.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Diese Klasse ist der ViewDataService für UseCaseDiagramSatisfiesReqLinkViewData. 
    /// Er enthält alle kompilierbaren ViewData-spezifischen Mapping-Logiken.
    /// </summary>
    public class UseCaseDiagramSatisfiesReqLinkViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramSatisfiesReqLinkViewData, UseCaseSatisfiesReqLink, UseCaseSatisfiesReqLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session, UseCaseDiagramSatisfiesReqLinkViewData resultViewData, object parentEntity, UseCaseSatisfiesReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested semantic view data is read one level shallower, clamped at zero: depth 3
            // gives 2, depth 1 gives 0, and depth 0 stays 0 instead of becoming -1.
            int newDepth = Math.Max(0, depth - 1);
            object satisfiesReqRshipParentEntity = parentEntity;

            if (sourceEntity == null)
            {
                // A link not yet stored gets the ID of the global "UseCaseSatisfiesReqLink"
                // stereotype, matching what the three-argument CreateEntity assigns.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("UseCaseSatisfiesReqLink"));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grand child counts are computed from the link's own ID only when depth is
                // exactly 1 and are passed on to the nested semantic query; at any other depth
                // they stay null.
                if (depth == 1) //ViewComponent bei der letzten Ebene befüllen.
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // The fourteen layout fields are copied one to one from the wrapped instance, and
                // CopyToEntity writes the same fourteen fields back.
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                // The target node is the requirement node and the source node is the instance's
                // source diagram element; each is set only when present.
                if (sourceEntity.RequirementNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.RequirementNode);
                }

                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The relationship is queried with the reduced depth and the counts from above,
                // while the edge label view below gets the full depth and the entity type.
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SatisfiesReqRship = ViewDataServiceFactory.QueryViewData<UseCaseDiagramSatisfiesReqLinkSemanticViewData>(session, sourceEntity.SatisfiesReqRship, newDepth, filter, grandChildCounts);
                }


                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.UseCaseDiagram != null)
                {
                    // The owner is the use case diagram that holds the link.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // For a link not yet stored, the owner comes from the parent passed in, and both
                // nested view datas are initialized from that parent; the semantic one gets the
                // reduced depth.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SatisfiesReqRship = ViewDataServiceFactory.InitViewData<UseCaseDiagramSatisfiesReqLinkSemanticViewData>(session, satisfiesReqRshipParentEntity, newDepth, filter);

                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, UseCaseSatisfiesReqLink targetEntity, UseCaseDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
            targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
            targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
            targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
            targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;

            // Both nodes are looked up from the view data's IDs on every call and replace the
            // current references.
            targetEntity.RequirementNode = EntityService.QueryEntity<RequirementNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);

            // The nested relationship has three cases: a null view data clears the reference; a
            // transient one is inserted first and the new entity is loaded by the returned ID; a
            // stored one is reattached only if its ID differs from the current reference, and its
            // own fields are then written through UpdateViewData.
            if (sourceViewData.SatisfiesReqRship == null)
            {
                targetEntity.SatisfiesReqRship = null;
            }
            else if (sourceViewData.SatisfiesReqRship.IsTransient)
            {
                // Insertion must come before the lookup, since the ID to load exists only once
                // InsertViewData returns it.
                EntityId newSatisfiesReqRshipId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SatisfiesReqRship);
                targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, newSatisfiesReqRshipId);
            }
            else
            {
                // Example: the current reference has ID A and the view data carries B, so the
                // entity for B is loaded; if both are A, the reference is kept and only the update
                // runs.
                if (targetEntity.SatisfiesReqRship == null || sourceViewData.SatisfiesReqRship.EntityId != EntityService.GetEntityId(session, targetEntity.SatisfiesReqRship))
                {
                    targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, sourceViewData.SatisfiesReqRship.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SatisfiesReqRship);
            }
            // Saving after the nested step stores the link pointing at the relationship chosen
            // above.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the link through the two-argument overload, clears its name and gives it the
        /// global "UseCaseSatisfiesReqLink" stereotype; the view data passed in is not read.
        /// </summary>
        protected override UseCaseSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity, UseCaseDiagramSatisfiesReqLinkViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            result.Name = string.Empty;
            result.StereoType = session.GetGlobalStereoTypeByName("UseCaseSatisfiesReqLink");

            return result;
        }

        /// <summary>
        /// Creates a link whose instance Parent is the given IElement; a domain wrapper is
        /// unwrapped with GetInstance and the call repeats on the inner object. parentEntity must
        /// not be null, because the second test calls GetType on it, and any other parent type
        /// yields null.
        /// </summary>
        protected override UseCaseSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseSatisfiesReqLink newEntity = null;
            if (parentEntity is IElement)
            {
                IElement newEntityParent = (IElement)parentEntity;
                newEntity = new UseCaseSatisfiesReqLink(session);
                newEntity.Instance.Parent = newEntityParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }



        /// <summary>
        /// Yields each item of a use case diagram's UseCaseSatisfiesReqLinks, or of a diagram
        /// revision's, paired with this view data type. It does so only when the parent view data
        /// type's full name is the use case diagram window data and the extension point is
        /// "AdditionalEdges"; any other combination yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity is UseCaseDiagram)
            {
                // GetItems receives the diagram's link collection, its property name and the
                // filter, and its items are yielded only as the caller enumerates.
                foreach (var item in Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<UseCaseDiagramSatisfiesReqLinkViewData, UseCaseSatisfiesReqLink>.GetItems<IDomainEntityWrapper>(session, ((UseCaseDiagram)parentEntity).UseCaseSatisfiesReqLinks, "UseCaseSatisfiesReqLinks", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(UseCaseDiagramSatisfiesReqLinkViewData));
                }
            }

            // The revision branch repeats the same query on the revision's link collection.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName == "AdditionalEdges" && parentEntity is UseCaseDiagramRevision)
            {
                foreach (var item in Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<UseCaseDiagramSatisfiesReqLinkViewData, UseCaseSatisfiesReqLink>.GetItems<IDomainEntityWrapper>(session, ((UseCaseDiagramRevision)parentEntity).UseCaseSatisfiesReqLinks, "UseCaseSatisfiesReqLinks", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(UseCaseDiagramSatisfiesReqLinkViewData));
                }
            }
        }

        /// <summary>
        /// Reads a link revision the same way CopyFromEntity reads a link, with the same depth rule
        /// and grand child counts, but sets no owner, and a null revision leaves the view data
        /// unchanged; the label view is queried without the entity type.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramSatisfiesReqLinkViewData resultViewData, object parentEntity, UseCaseSatisfiesReqLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                if (depth == 1) //ViewComponent bei der letzten Ebene befüllen.
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.RequirementNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.RequirementNode);
                }

                if (sourceEntity.Instance.Source != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SatisfiesReqRship = ViewDataServiceFactory.QueryViewData<UseCaseDiagramSatisfiesReqLinkSemanticViewData>(session, sourceEntity.SatisfiesReqRship, newDepth, filter, grandChildCounts);
                }
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
