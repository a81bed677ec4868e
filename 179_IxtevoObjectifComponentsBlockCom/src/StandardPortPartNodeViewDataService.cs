/*
 * Maps StandardPortPartNode diagram nodes between entities, revisions and view data. Reading
 * copies z-order, compartment heights and geometry, then obtains the nested StandardPortPart view
 * data from ViewDataServiceFactory one level shallower. Writing puts those fields back, inserts,
 * re-links or updates the nested part, and saves the node. CreateEntity attaches a new node to a
 * PartNode, ReferenceNode or other IElement parent, unwrapping IDomainEntityWrapper parents
 * recursively.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class StandardPortPartNodeViewDataService : EntityAndRevisionViewDataServiceBase<StandardPortPartNodeViewData, StandardPortPartNode, StandardPortPartNodeRevision>
    {


        /// <summary>
        /// Copies to the ViewData ...
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StandardPortPartNodeViewData resultViewData, object parentEntity, StandardPortPartNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Child depth is depth minus one, never below zero. For example, depth 2 gives 1, and
            // depth 0 stays 0.
            var subEntityDepth = Math.Max(0, depth - 1);
            // The parent is kept here for the InitViewData call in the null-source branch.
            object pEntity = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Only a depth-1 request computes grandchild counts. The result goes to the nested
                // StandardPortPart query, and every other depth passes null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity != null)
                {
                    resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                    resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                    resultViewData.Width = sourceEntity.Instance.Width;
                    resultViewData.X = sourceEntity.Instance.X;
                    resultViewData.Y = sourceEntity.Instance.Y;
                    resultViewData.Height = sourceEntity.Instance.Height;
                }
                // When the node has no StandardPortPart, the view data's StandardPortPart is left
                // untouched.
                if (sourceEntity.StandardPortPart != null)
                {
                    resultViewData.StandardPortPart = ViewDataServiceFactory.QueryViewData<StandardPortPartNodeStandardPortPartViewData>(session, sourceEntity.StandardPortPart, subEntityDepth, filter, grandChildCounts);
                }
                // The owner is the PartNode when one is set. The ReferenceNode is used only when
                // no PartNode exists, and with neither set, OwnerEntityId is not written.
                if (sourceEntity.PartNode != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PartNode);
                }
                else if (sourceEntity.ReferenceNode != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceNode);
                }
            }
            else
            {
                // Without a source node, the owner comes from the parent. The nested
                // StandardPortPart view data is still created through InitViewData with that same
                // parent and depth.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.StandardPortPart = ViewDataServiceFactory.InitViewData<StandardPortPartNodeStandardPortPartViewData>(session, pEntity, subEntityDepth, filter);
            }
        }


        /// <summary>
        /// Copies to the Entity the ...
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StandardPortPartNode targetEntity, StandardPortPartNodeViewData sourceViewData)
        {
            // Each write clears the name and assigns the global stereotype looked up by the name
            // StandardPortPartNode, ignoring any stereotype carried by the view data.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("StandardPortPartNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // The nested part has three cases. Null removes the link. A transient part is inserted
            // and its new entity linked to the node. An existing part is located by its EntityId.
            if (sourceViewData.StandardPortPart == null)
            {
                targetEntity.StandardPortPart = null;
            }
            else if (sourceViewData.StandardPortPart.IsTransient == true)
            {
                var newViewDataEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StandardPortPart);
                targetEntity.StandardPortPart = EntityService.QueryEntity<StandardPortPart>(session, newViewDataEntityId);
            }
            else
            {
                // The link is reloaded only if it is missing or refers to a different entity. In
                // both cases the nested view data's changes are then written through
                // UpdateViewData.
                if (targetEntity.StandardPortPart == null || sourceViewData.StandardPortPart.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPortPart))
                {
                    targetEntity.StandardPortPart = EntityService.QueryEntity<StandardPortPart>(session, sourceViewData.StandardPortPart.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StandardPortPart);
            }
            // Saving happens last, after the StandardPortPart reference has been settled.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Creates a new Entity instance ...
        /// </summary>
        protected override StandardPortPartNode CreateEntity(RiaSession session, object parentEntity)
        {
            StandardPortPartNode result = null;
            // A PartNode or ReferenceNode parent is set on the matching property. Any other
            // IElement becomes only the Parent of the node's instance.
            if (parentEntity is PartNode)
            {
                var pn = (PartNode)parentEntity;
                result = new StandardPortPartNode(session);
                result.PartNode = pn;
            }
            else if (parentEntity is ReferenceNode)
            {
                var rn = (ReferenceNode)parentEntity;
                result = new StandardPortPartNode(session);
                result.ReferenceNode = rn;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                result = new StandardPortPartNode(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// The revision counterpart of CopyFromEntity, with no owner id and no InitViewData
        /// fallback. A null revision changes nothing in the view data.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, StandardPortPartNodeViewData resultViewData, object parentEntity, StandardPortPartNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var subEntityDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild counts for the nested query use the revision's own entity id,
                    // and only at depth 1.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity != null)
                {
                    resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                    resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                    resultViewData.Width = sourceEntity.Instance.Width;
                    resultViewData.X = sourceEntity.Instance.X;
                    resultViewData.Y = sourceEntity.Instance.Y;
                    resultViewData.Height = sourceEntity.Instance.Height;
                }
                if (sourceEntity.StandardPortPart != null)
                {
                    resultViewData.StandardPortPart = ViewDataServiceFactory.QueryViewData<StandardPortPartNodeStandardPortPartViewData>(session, sourceEntity.StandardPortPart, subEntityDepth, filter, grandChildCounts);
                }
            }
        }
    }
}
