using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// ViewDataService for Flow Port Node
    /// </summary>
    public class FlowPortNodeViewDataService : EntityAndRevisionViewDataServiceBase<FlowPortNodeViewData, FlowPortNode, FlowPortNodeRevision>
    {

        /// <summary>
        /// Creates a new ViewData instance initialized from a given domain entity.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The created ViewData instance.</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source domain entity.</param>
        /// <param name="entityType">Type of parent entity</param>
        /// <param name="depth">Depth of children included in view data</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowPortNode> property</param>
        /// <returns>The created ViewData instance.</returns>
        protected override void CopyFromEntity(
            RiaSession session,
            FlowPortNodeViewData resultViewData,
            object parentEntity,
            FlowPortNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Child view data is built one level shallower, with a floor of zero.
            int childDepth = Math.Max(0, depth - 1);
            object temporaryParentEntity = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    // Counts below the child level are read only at depth 1, where loading stops
                    // at the children.
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.FlowPort != null)
                {
                    // The child view data is left unset when no flow port is linked.
                    resultViewData.FlowPort = ViewDataServiceFactory.QueryViewData<FlowPortNodeFlowPortViewData>(session, sourceEntity.FlowPort, childDepth, filter, grandChildCounts);
                }

                // The block node owner takes priority over the diagram; with neither, no owner is
                // set.
                if (sourceEntity.BlockNode != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockNode);
                }
                else if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Even a new node gets a blank flow port view data, created under the node's
                // parent.
                resultViewData.FlowPort = ViewDataServiceFactory.InitViewData<FlowPortNodeFlowPortViewData>(session, temporaryParentEntity, childDepth, filter);
            }
        }


        /// <summary>
        /// Copies the updated ViewData instance to a given domain entity
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="targetEntity">The target domain entity.</param>
        /// <param name="sourceViewData">The updated ViewData instance.</param>
        protected override void CopyToEntity(RiaSession session, FlowPortNode targetEntity, FlowPortNodeViewData sourceViewData)
        {
            // Node names and stereotypes are always reset on save, so any client-sent values for
            // them are ignored.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("FlowPortNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            //Children
            if (sourceViewData.FlowPort == null)
            {
                // A null child in the view data unlinks the port from this node.
                targetEntity.FlowPort = null;
            }
            else if (sourceViewData.FlowPort.IsTransient)
            {
                // A transient child is inserted first, then reloaded by its new id so the node
                // links to the stored entity.
                EntityId newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.FlowPort);
                targetEntity.FlowPort = EntityService.QueryEntity<FlowPort>(session, newEntityId);
            }
            else
            {
                // The link is re-queried only when it is empty or points to another id, which
                // avoids a lookup for unchanged links.
                if (targetEntity.FlowPort == null || sourceViewData.FlowPort.EntityId != EntityService.GetEntityId(session, targetEntity.FlowPort))
                {
                    targetEntity.FlowPort = EntityService.QueryEntity<FlowPort>(session, sourceViewData.FlowPort.EntityId);
                }
                // The linked port's own fields are updated even when the link itself did not
                // change.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.FlowPort);
            }

            // Saved last, after all child links are set, so the stored node refers to stored
            // children.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Returns a new entity instance of type BlockEntityWrappers.FlowPortNode that got a
        /// parent entity assigned.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>a new entity instance of type BlockEntityWrappers.FlowPortNode or null, if
        /// there is no connection between the given parent entity and BlockEntityWrappers.FlowPortNode</returns>
        protected override FlowPortNode CreateEntity(RiaSession session, object parentEntity)
        {
            FlowPortNode newEntity = null;
            // Order matters: BlockNode and InternalBlockDiagram are tried before the general
            // IElement, so typed owners get their specific link.
            if (parentEntity is BlockNode)
            {
                BlockNode parent = (BlockNode)parentEntity;
                newEntity = new FlowPortNode(session);
                newEntity.BlockNode = parent;
            }
            else if (parentEntity is InternalBlockDiagram)
            {
                InternalBlockDiagram parent = (InternalBlockDiagram)parentEntity;
                newEntity = new FlowPortNode(session);
                newEntity.InternalBlockDiagram = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newEntity = new FlowPortNode(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }




        /// <summary>
        /// Copies ViewData from a given revision instance.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The ViewData instance to be filled</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source revision instance.</param>
        /// <param name="depth">Depth of children included in view data.</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowPortNode> property</param>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            FlowPortNodeViewData resultViewData,
            object parentEntity,
            FlowPortNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Same depth rule as the live entity: one level less, never negative.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                // Revisions set no owner and build no blank child, so a null revision leaves the
                // view data unchanged.
                if (sourceEntity.FlowPort != null)
                {
                    resultViewData.FlowPort = ViewDataServiceFactory.QueryViewData<FlowPortNodeFlowPortViewData>(session, sourceEntity.FlowPort, childDepth, filter, grandChildCounts);
                }

            }
        }
    }
}
