/*
 * Converts reference nodes between persisted entities, their revisions and the view data a client
 * edits, in both directions. Reading copies the node's position, size, z-order, expansion state
 * and compartment heights from its element instance. It then asks the view-data factory for the
 * reference property and the three port-node collections, passing down a depth budget and, at
 * depth 1, grandchild counts. Writing copies the same layout values back, resolves the reference
 * property by inserting, re-pointing or updating it, saves the node and then reconciles its owned
 * port lists. New nodes are attached either to an internal block diagram or to a parent element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class ReferenceNodeViewDataService : EntityAndRevisionViewDataServiceBase<ReferenceNodeViewData, ReferenceNode, ReferenceNodeRevision>
    {
        /// <summary>
        /// Fills the view data either from an existing node or, when sourceEntity is null, as a
        /// blank for a node about to be created under parentEntity. childDepth is depth minus one,
        /// clamped at zero: depth 2 gives 1, depth 1 gives 0, and depth 0 stays 0 instead of going
        /// to -1.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReferenceNodeViewData resultViewData, object parentEntity, ReferenceNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            var parentEntity1 = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when exactly one level is requested; at any
                // other depth null is passed to every factory call below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                // Each port collection is run through GetItems with its collection name and the
                // filter before any view data is built from it.
                var standardPortPartNodes = GetItems(session, sourceEntity.StandardPortPartNodes, "StandardPortPartNodes", filter);
                var flowPortPartNodes = GetItems(session, sourceEntity.FlowPortPartNodes, "FlowPortPartNodes", filter);
                var portPartNodes = GetItems(session, sourceEntity.PortPartNodes, "PortPartNodes", filter);




                if (sourceEntity.ReferenceProperty != null)
                {
                    // The reference property is read one level shallower than the node, using
                    // childDepth.
                    resultViewData.ReferenceProperty = ViewDataServiceFactory.QueryViewData<ReferenceNodeReferencePropertyViewData>(session, sourceEntity.ReferenceProperty, childDepth, filter, grandChildCounts);
                }

                // The port collections are passed depth itself rather than childDepth, together
                // with the same grandchild counts.
                resultViewData.StandardPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortPartNodeViewData>(session, standardPortPartNodes, depth, filter, grandChildCounts);
                resultViewData.FlowPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortPartNodeViewData>(session, flowPortPartNodes, depth, filter, grandChildCounts);
                resultViewData.PortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<PortPartNodeViewData>(session, portPartNodes, depth, filter, grandChildCounts);

                if (sourceEntity.InternalBlockDiagram != null)
                {
                    // The owner id is taken from the internal block diagram; a node without one
                    // leaves OwnerEntityId untouched.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                if (parentEntity1 != null)
                {
                    // With no source node, the owner id comes from the parent the new node will be
                    // created under.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity1);
                }


                // The reference property view data is initialized against the parent rather than
                // against an existing property, since there is no node to read one from.
                resultViewData.ReferenceProperty = ViewDataServiceFactory.InitViewData<ReferenceNodeReferencePropertyViewData>(session, parentEntity, childDepth, filter);
            }
        }


        /// <summary>
        /// Writes the view data into the node. Name and stereotype are always overwritten: the name
        /// becomes empty and the stereotype is the global one named ReferenceNode, whatever the
        /// client sent.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ReferenceNode targetEntity, ReferenceNodeViewData sourceViewData)
        {
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("ReferenceNode");

            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // The reference property has three cases: a null view clears the link; a transient
            // view is inserted as a new entity and then loaded by the id the insert returned; an
            // existing view re-points the link when its EntityId differs and is then updated.
            if (sourceViewData.ReferenceProperty == null)
            {
                targetEntity.ReferenceProperty = null;
            }
            else if (sourceViewData.ReferenceProperty.IsTransient)
            {
                var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ReferenceProperty);
                targetEntity.ReferenceProperty = EntityService.QueryEntity<ReferenceProperty>(session, entityId);
            }
            else
            {
                // Re-querying happens only when the link is empty or points to another entity, so
                // an unchanged link keeps the already loaded object.
                if (targetEntity.ReferenceProperty == null || sourceViewData.ReferenceProperty.EntityId != EntityService.GetEntityId(session, targetEntity.ReferenceProperty))
                {
                    targetEntity.ReferenceProperty = EntityService.QueryEntity<ReferenceProperty>(session, sourceViewData.ReferenceProperty.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ReferenceProperty);
            }

            // The node is handed to the session before the three owned port lists are reconciled,
            // each pairing the entity collection with the matching view-data list.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<StandardPortPartNode, StandardPortPartNodeViewData>(session, targetEntity, targetEntity.StandardPortPartNodes, sourceViewData.StandardPortPartNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<FlowPortPartNode, FlowPortPartNodeViewData>(session, targetEntity, targetEntity.FlowPortPartNodes, sourceViewData.FlowPortPartNodes);
            ViewDataServiceFactory.SaveOwnedEntityList<PortPartNode, PortPartNodeViewData>(session, targetEntity, targetEntity.PortPartNodes, sourceViewData.PortPartNodes);
        }


        #region CreateEntity
        /// <summary>
        /// Creates an unsaved node attached to its parent. The InternalBlockDiagram test comes
        /// first, so a parent matching both it and IElement is attached as a diagram node rather
        /// than through Instance.Parent.
        /// </summary>
        protected override ReferenceNode CreateEntity(RiaSession session, object parentEntity)
        {
            ReferenceNode entity = null;

            if (parentEntity is InternalBlockDiagram)
            {
                var pp = (InternalBlockDiagram)parentEntity;
                entity = new ReferenceNode(session);
                entity.InternalBlockDiagram = pp;
            }
            else if (parentEntity is IElement)
            {
                var pp = (IElement)parentEntity;
                entity = new ReferenceNode(session);
                entity.Instance.Parent = pp;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper parent is unwrapped and handled again by this method; other kinds give
                // null, and a null parent throws on GetType.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
        #endregion


        /// <summary>
        /// Reads a stored revision the way CopyFromEntity reads a live node, with the same depth
        /// and grandchild rules. It sets no OwnerEntityId and leaves the view data untouched when
        /// the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReferenceNodeViewData resultViewData, object parentEntity, ReferenceNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                var standardPortPartNodes = GetItems(session, sourceEntity.StandardPortPartNodes, "StandardPortPartNodes", filter);
                var flowPortPartNodes = GetItems(session, sourceEntity.FlowPortPartNodes, "FlowPortPartNodes", filter);
                var portPartNodes = GetItems(session, sourceEntity.PortPartNodes, "PortPartNodes", filter);

                if (sourceEntity.ReferenceProperty != null)
                {
                    resultViewData.ReferenceProperty = ViewDataServiceFactory.QueryViewData<ReferenceNodeReferencePropertyViewData>(session, sourceEntity.ReferenceProperty, childDepth, filter, grandChildCounts);
                }

                resultViewData.StandardPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortPartNodeViewData>(session, standardPortPartNodes, depth, filter, grandChildCounts);
                resultViewData.FlowPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortPartNodeViewData>(session, flowPortPartNodes, depth, filter, grandChildCounts);
                resultViewData.PortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<PortPartNodeViewData>(session, portPartNodes, depth, filter, grandChildCounts);
            }
        }
    }
}
