/*
 * Converts package containment links (diagram edges with label visibility, label positions and
 * anchors, waypoints, and source and target nodes) to and from their view data, and also reads
 * revisions of them into the same view data. CopyFromEntity fills view data from a live link, or,
 * when sourceEntity is null, prepares defaults for a link about to be created under parentEntity.
 * CopyFromEntityRevision performs the same read for a revision but has no new-link branch.
 * CopyToEntity writes edited values back and saves the link through the session. The two
 * CreateEntity overloads build a new link attached to a diagram or element, and the three-argument
 * overload also sets the name and stereotype. The nested LinkEdgeLabelViewData is queried through
 * ViewDataServiceFactory for existing links and initialized through it for new ones.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageContainmentLinkViewDataService : EntityAndRevisionViewDataServiceBase<PackageContainmentLinkViewData, PackageContainmentLink, PackageContainmentLinkRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageContainmentLinkViewData resultViewData, object parentEntity, PackageContainmentLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamped at zero, so depth 3 gives 2 and depth 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);

            // With no entity, the stereotype id is preset to the global "PackageContainmentLink"
            // stereotype, the same one the three-argument CreateEntity assigns, so a new link's
            // view data already names the stereotype it will be created with.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PackageContainmentLink"));
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level item at depth 1, not for
                // entries loaded as nested children.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }

                // Layout values come from the wrapped Instance. CopyToEntity and
                // CopyFromEntityRevision handle the same set of fields, so a field added here must
                // also be added in those two places.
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
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                // Node ids are assigned only when the reference exists; a missing node leaves the
                // view data's id as it was.
                if (sourceEntity.TargetNode != null) 
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null) 
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                // This overrides nothing from the null-entity branch, which cannot run in the same
                // call; the id and name both come from the link's own stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }


                // Link edgelabel
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// The owner is the containing package diagram. A link attached to an element
				// through Parent in CreateEntity gets no owner id here.
				if (sourceEntity.PackageDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);

			}
            else // new entity creation
            {
                // For a new link the owner is whatever parent the caller passed; with no parent
                // the owner id is left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Link edgelabel
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// Writes only layout values and node references. Name, stereotype and owner are not
        /// touched here; they are set when the link is created. The link is saved after every field
        /// has been assigned.
        /// </summary>
        protected override void CopyToEntity(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink targetEntity, Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageContainmentLinkViewData sourceViewData)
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
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            // Both node references are replaced from the ids in the view data on every save, not
            // only when they differ from the current ones.
            targetEntity.TargetNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.TargetNodeId);
            targetEntity.SourceNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.SourceNodeId);

            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Delegates construction and owner attachment to the two-argument overload, then sets an
        /// empty name and the global stereotype. It relies on that overload returning a link, which
        /// it does only for the parent kinds it accepts.
        /// </summary>
        protected override PackageContainmentLink CreateEntity(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity, global::Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageContainmentLinkViewData sourceViewData)
        {
            var packageContainmentLink = CreateEntity(session, parentEntity);
            packageContainmentLink.Name = string.Empty;

            packageContainmentLink.StereoType = session.GetGlobalStereoTypeByName("PackageContainmentLink");

            return packageContainmentLink;
        }
        /// <summary>
        /// Dispatches on the parent's runtime type. A PackageDiagram is set as the link's
        /// PackageDiagram, and an IElement as its Parent. The diagram test comes first, so a
        /// diagram takes the first branch even if it also passes the IElement test. parentEntity
        /// must not be null: with null, both is-tests fail and GetType() is then called on it.
        /// </summary>
        protected override PackageContainmentLink CreateEntity(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) 
        {
            PackageContainmentLink result = null;

            if (parentEntity is PackageDiagram)
            {
                PackageDiagram diagram = (PackageDiagram)parentEntity;
                result = new PackageContainmentLink(session);
                result.PackageDiagram = diagram;
            }
            else if (parentEntity is EntityComponent.Entities.IElement)
            {
                EntityComponent.Entities.IElement element = (EntityComponent.Entities.IElement)parentEntity;
                result = new PackageContainmentLink(session);
                result.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped through GetInstance and the call recurses, so a wrapper
                // around a diagram ends in the first branch. If the unwrapped instance matches no
                // branch, the result is null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision, with three differences: a null revision leaves
        /// the view data untouched, no owner id is set, and the edge-label query is made without
        /// entityType.
        /// </summary>
        protected override void CopyFromEntityRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageContainmentLinkViewData resultViewData, object parentEntity, global::Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageContainmentLinkRevision sourceEntity, int depth, global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // As for live links, grandchild counts are fetched only for the top-level item.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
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
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The edge label is read from the revision's Instance, so it reflects that
                // revision and not the current link.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);

            }
        }

    }
}
