/*
 * Converts a use case generalization link, which is a diagram edge, and its revisions to and from
 * the view data that clients exchange. CopyFromEntity and CopyFromEntityRevision fill view data
 * with the edge's layout fields, its node and stereotype ids, and the nested semantic
 * generalization, which is queried one depth level lower. CopyToEntity first checks the version
 * and then writes view data back. It resolves each id to an entity through EntityService, inserts
 * or updates the nested generalization, and saves the link. CreateEntity builds a new link under a
 * diagram, an element or a wrapper parent. At depth 1 grandchild counts are fetched and passed to
 * the nested query.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Implements the ViewDataService for UseCaseGeneralizationLink.
    /// </summary>
    public class UseCaseGeneralizationLinkViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseGeneralizationLinkViewData, UseCaseGeneralizationLink, UseCaseGeneralizationLinkRevision>
    {
        /// <summary>
        /// Handles two cases. A null sourceEntity means view data is being prepared for a link not
        /// yet created, so defaults come from the parent. Otherwise every field is read from the
        /// existing link.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseGeneralizationLinkViewData resultViewData, object parentEntity, UseCaseGeneralizationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped so the nested depth never goes negative. For example, depth 3 gives 2, while
            // depth 1 and depth 0 both give 0.
            var childDepth = Math.Max(0, depth - 1);
            // Holds the same parent object, which is handed to InitViewData for the nested
            // generalization in the new-link branch.
            var useCaseGeneralizationLinkParentRelation = parentEntity;
            // The lookup by global name supplies the default stereotype, because a new link has
            // none of its own yet.
            if (sourceEntity == null)
            {
                // the stereotype has to be provided by the UI
                resultViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("UseCaseGeneralizationLink"));
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are computed only at depth 1. At any other depth the null
                // value is passed on to the nested query.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                // These layout fields are copied one to one from the Instance. CopyToEntity writes
                // the same set back and CopyFromEntityRevision reads it again, so a new field must
                // be added in all three places.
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
                // If a node is missing, its id on the view data is left as it was and not cleared.
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
                }
                // The id and name are set only when a stereotype exists. Unlike the null-entity
                // branch, an existing link without a stereotype gets no default here.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
                }
                if (sourceEntity.UseCaseGeneralization != null)
                {
                     // The nested semantic view data is queried at childDepth with the same filter
                     // and the counts gathered above.
                     resultViewData.UseCaseGeneralization = ViewDataServiceFactory.QueryViewData<UseCaseGeneralizationLinkSingleSemanticViewData>(session, sourceEntity.UseCaseGeneralization, childDepth, filter, grandChildCounts);
                }
                if (sourceEntity.UseCaseDiagram != null)
                {
                     // The diagram becomes the owner. An existing link with no diagram leaves
                     // OwnerEntityId unset.
                     resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.UseCaseDiagram);
                        return;
                }




            }
            else
            {
                // For a new link the parent, when one is given, becomes the owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);

                }
                // The nested generalization view data is initialised from the same parent at the
                // reduced depth, so a new link arrives with an empty semantic part.
                resultViewData.UseCaseGeneralization = ViewDataServiceFactory.InitViewData<UseCaseGeneralizationLinkSingleSemanticViewData>(session, useCaseGeneralizationLinkParentRelation, childDepth, filter);

																}
        }

        /// <summary>
        /// Writes client view data back into the link. After the version check, it copies the
        /// fields, resolves each referenced id to an entity, settles the nested generalization, and
        /// saves the link last.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, UseCaseGeneralizationLink targetEntity, UseCaseGeneralizationLinkViewData sourceViewData)
        {
            // This is an optimistic concurrency check. If the version the client loaded differs
            // from the current one, the method throws before any field is changed, so nothing is
            // written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // The default is written into the incoming view data as well, so the caller's object
            // also ends up holding the global stereotype id.
            if (sourceViewData.StereoTypeId == null)
            {
                 // the stereotype has to be provided by the UI
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("UseCaseGeneralizationLink"));
            }
            // The name is cleared on every save, whatever the view data holds.
            targetEntity.Name = "";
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
            // Nodes and the stereotype are stored as ids in view data, so each one is turned back
            // into an entity of this session.
            targetEntity.SourceNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<UseCaseNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);


            // There are three cases. A null value clears the association. A transient value is
            // inserted first and then bound by the id it returns. An existing value is rebound
            // only when its id changed, and is then updated in either case.
            if (sourceViewData.UseCaseGeneralization == null)
            {
                targetEntity.UseCaseGeneralization = null;
						} 
            else if (sourceViewData.UseCaseGeneralization.IsTransient)
            {
                // The insert returns only an id, so the new entity is loaded by that id before it
                // is attached.
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.UseCaseGeneralization);
                targetEntity.UseCaseGeneralization = EntityService.QueryEntity<IUseCaseGeneralization>(session, entityId);
            }
            else
            {
                // replace the association to the old one (if it exists at all)
                if (targetEntity.UseCaseGeneralization == null || sourceViewData.UseCaseGeneralization.EntityId != session.GetEntityId(targetEntity.UseCaseGeneralization))
                {
                     targetEntity.UseCaseGeneralization = EntityService.QueryEntity<IUseCaseGeneralization>(session, sourceViewData.UseCaseGeneralization.EntityId);
                }

                // The nested view data is saved even when the association stayed the same, so
                // edits to the generalization itself are kept.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.UseCaseGeneralization);
            }


            // The link is saved only after every reference has been assigned, including a newly
            // inserted generalization.
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Builds a new link under one of three kinds of parent: a diagram becomes its container,
        /// an element becomes the Parent of its instance, and a wrapper is unwrapped and tried
        /// again. Any other parent yields null.
        /// </summary>
        protected override UseCaseGeneralizationLink CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the checks below.
            UseCaseGeneralizationLink useCaseGeneralizationLink = null;
            // The checks run in this order and the first match wins.
            if (parentEntity is UseCaseDiagram)
            {

                // The diagram as container for creating a instance ("XXXDiagramElementInitial")
                var diagram = (UseCaseDiagram)parentEntity;
                useCaseGeneralizationLink = new UseCaseGeneralizationLink(session);
                useCaseGeneralizationLink.UseCaseDiagram = diagram;
            }
            else if (parentEntity is IElement)
            {
                // The element with the incoming composition relation between IElement and XXXDiagramElement.
                var element = (IElement)parentEntity;
                useCaseGeneralizationLink = new UseCaseGeneralizationLink(session);
                useCaseGeneralizationLink.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper) . IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back into the same method, so a wrapper around a
                // diagram or element is handled like the bare object. Nested wrappers are
                // unwrapped one layer per call.
                useCaseGeneralizationLink = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return useCaseGeneralizationLink;
        }

				/// <summary>
				/// Mirrors the entity branch of CopyFromEntity for a stored revision. It has no
				/// branch for a null revision and never sets OwnerEntityId, so those fields keep
				/// their prior values.
				/// </summary>
				protected override void CopyFromEntityRevision(RiaSession session, UseCaseGeneralizationLinkViewData resultViewData, object parentEntity, UseCaseGeneralizationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
				{
            var childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                    // The id is taken from the revision object itself and is used to fetch its
                    // grandchild counts.
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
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
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.SourceNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.TargetNode);
                }
                if (sourceEntity.UseCaseGeneralization != null)
                {
                     resultViewData.UseCaseGeneralization = ViewDataServiceFactory.QueryViewData<UseCaseGeneralizationLinkSingleSemanticViewData>(session, sourceEntity.UseCaseGeneralization, childDepth, filter, grandChildCounts);
                }



            }


        }

    }
}
