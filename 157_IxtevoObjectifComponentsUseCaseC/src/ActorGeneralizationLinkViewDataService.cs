/*
 * Converts actor generalization link entities and their revisions into view data and writes view
 * data back into entities. CopyFromEntity fills view data from a live entity, or with defaults
 * tied to the parent entity when there is none. CopyToEntity checks the version, copies layout
 * values and references, and inserts or updates the nested generalization before saving.
 * CreateEntity builds a new entity under a diagram or element parent. CopyFromEntityRevision
 * repeats the read path for a revision. Nesting depth drops by one per level, and grandchild
 * counts are loaded only at depth 1.
 */
using System;
using System.Collections.Generic;
using ECA = Ixtevo.Objectif.Components.EntityComponent.Entities;
using ERI = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using UCAW = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices {
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;
    using SSA = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using UCA = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using UCAR = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
    using UCVD = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

    /// <summary>
    /// Maps one link type, its view data and its revision type through the base class's entity and
    /// revision hooks.
    /// </summary>
    public class ActorGeneralizationLinkViewDataService : EntityAndRevisionViewDataServiceBase<UCVD.ActorGeneralizationLinkViewData, UCA.ActorGeneralizationLink, UCAR.ActorGeneralizationLinkRevision> {
        protected override void CopyFromEntity(RiaSession session, UCVD.ActorGeneralizationLinkViewData resultViewData, Object parentEntity, UCA.ActorGeneralizationLink sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            // Depth shrinks by one per nested level and is clamped at zero, e.g. depth 3 gives 2
            // and depth 0 stays 0, so nested queries never receive a negative depth.
            var nextDepth = Math.Max(0, depth - 1);
            var thisFilter = filter;

            // A null source means the view data describes a new link, so the default stereotype is
            // looked up by its global name to give it a stereotype id from the start.
            if (sourceEntity == null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, SSA.SessionExtension.GetGlobalStereoTypeByName(session, "ActorGeneralizationLink"));
            }

            if (sourceEntity != null) {
                GrandChildCounts _GrandChildCounts = null;

                // Grandchild counts are fetched only when depth is exactly 1, where the nested
                // query runs at depth 0; at every other depth null is passed on.
                if (depth == 1) {
                    var _EntityId = EntityService.GetEntityId(session, sourceEntity);
                    _GrandChildCounts = GetGrandChildCounts(session, _EntityId);
                }

                // Label visibility, positions, anchors, waypoints and join kind are copied as
                // plain values without lookups.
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

                // Each reference id is written only when the reference exists; otherwise the view
                // data property keeps whatever value it already held.
                if (sourceEntity.TargetNode != null) {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.SourceNode != null) {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }

                // The nested generalization view data is built by the factory with the reduced
                // depth, the same filter and any grandchild counts from above.
                if (sourceEntity.ActorGeneralization != null) {
                    resultViewData.ActorGeneralization = ViewDataServiceFactory.QueryViewData<UCVD.ActorGeneralizationLinkSingleSemanticViewData>(session, sourceEntity.ActorGeneralization, nextDepth, thisFilter, _GrandChildCounts);
                }

                // The owner id comes from the link's diagram; when the link has no diagram,
                // OwnerEntityId is not set from the source.
                if (sourceEntity.UseCaseDiagram != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                    return;
                }
            }
            else {
                // For a new link the owner is the parent entity; with no parent the owner id stays
                // unset.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new link always gets freshly initialised nested generalization view data,
                // built for the same parent and reduced depth.
                resultViewData.ActorGeneralization = ViewDataServiceFactory.InitViewData<UCVD.ActorGeneralizationLinkSingleSemanticViewData>(session, parentEntity, nextDepth, thisFilter);
                return;
            }
        }

        protected override void CopyToEntity(RiaSession session, UCA.ActorGeneralizationLink targetEntity, UCVD.ActorGeneralizationLinkViewData sourceViewData) {
            // The view data's version must equal the entity's current version; otherwise the
            // MultiUserException is thrown before any field is changed, so the entity is left as
            // it was.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version) {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // A missing stereotype id is filled with the global default, and this also writes the
            // id into the caller's view data object.
            if (sourceViewData.StereoTypeId == null) {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SSA.SessionExtension.GetGlobalStereoTypeByName(session, "ActorGeneralizationLink"));
            }

            // The entity name is always reset to an empty string, whatever the view data holds.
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

            // Source node, target node and stereotype are replaced on every save by looking up the
            // ids held in the view data.
            targetEntity.SourceNode = EntityService.QueryEntity<UCA.ActorNode>(session, sourceViewData.SourceNodeId);
            targetEntity.TargetNode = EntityService.QueryEntity<UCA.ActorNode>(session, sourceViewData.TargetNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<ECA.IStereoType>(session, sourceViewData.StereoTypeId);

            // A null nested generalization clears the entity's link to it.
            if (sourceViewData.ActorGeneralization == null) {
                targetEntity.ActorGeneralization = null;
            }
            else {
                // A transient nested generalization is inserted first, and the entity it produced
                // is then loaded by the returned id and linked.
                if (sourceViewData.ActorGeneralization.IsTransient) {
                    var _EntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActorGeneralization);
                    targetEntity.ActorGeneralization = EntityService.QueryEntity<ECA.IActorGeneralization>(session, _EntityId);
                }
                else {
                    // For an already stored generalization, the reference is swapped only when the
                    // link is empty or points to a different id. The nested view data is then
                    // updated in either case.
                    if (targetEntity.ActorGeneralization == null || sourceViewData.ActorGeneralization.EntityId != EntityService.GetEntityId(session, targetEntity.ActorGeneralization)) {
                        targetEntity.ActorGeneralization = EntityService.QueryEntity<ECA.IActorGeneralization>(session, sourceViewData.ActorGeneralization.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActorGeneralization);
                }
            }

            // The entity is saved only after every reference and nested object has been resolved.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent matches none of the handled kinds. The parent must not be
        /// null, because the third check calls GetType on it.
        /// </summary>
        protected override UCA.ActorGeneralizationLink CreateEntity(RiaSession session, Object parentEntity) {
            UCA.ActorGeneralizationLink _Entity = null;

            // The diagram check comes first; such a parent becomes the link's diagram rather than
            // its element parent.
            if (parentEntity is UCAW.UseCaseDiagram) {
                var _Parent = (UCAW.UseCaseDiagram)parentEntity;
                _Entity = new UCAW.ActorGeneralizationLink(session);
                _Entity.UseCaseDiagram = _Parent;
            }
            else if (parentEntity is ECA.IElement) {
                var _Parent = (ECA.IElement)parentEntity;
                _Entity = new UCAW.ActorGeneralizationLink(session);
                _Entity.Instance.Parent = _Parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                _Entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return _Entity;
        }

        /// <summary>
        /// Mirrors the read path of CopyFromEntity for a stored revision. It has no defaults for a
        /// missing source and sets no owner id, so a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UCVD.ActorGeneralizationLinkViewData resultViewData, Object parentEntity, UCAR.ActorGeneralizationLinkRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter) {
            var nextDepth = Math.Max(0, depth - 1);
            var thisFilter = filter;

            if (sourceEntity != null) {
                GrandChildCounts _GrandChildCounts = null;

                // Uses the same depth rule as for live entities: counts are loaded only at depth
                // 1, keyed by the revision's id.
                if (depth == 1) {
                    var _EntityId = EntityService.GetEntityId(session, sourceEntity);
                    _GrandChildCounts = GetGrandChildCounts(session, _EntityId);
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

                // Node and stereotype ids are taken from the references the revision holds and are
                // skipped when a reference is null.
                if (sourceEntity.TargetNode != null) {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.SourceNode != null) {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }

                // The nested generalization is queried from the revision's own reference, with the
                // reduced depth and any grandchild counts.
                if (sourceEntity.ActorGeneralization != null) {
                    resultViewData.ActorGeneralization = ViewDataServiceFactory.QueryViewData<UCVD.ActorGeneralizationLinkSingleSemanticViewData>(session, sourceEntity.ActorGeneralization, nextDepth, thisFilter, _GrandChildCounts);
                }
            }
        }
    }
}
