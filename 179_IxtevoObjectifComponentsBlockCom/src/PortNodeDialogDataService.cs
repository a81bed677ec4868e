/*
 * Maps a PortNode, the diagram node that places a port on a block node or an internal block
 * diagram, to and from PortNodeDialogData. Reading copies the node geometry from its Instance and
 * nests the port's PortDialogData one level shallower. Writing copies the geometry back, then
 * links, creates or detaches the underlying Port through that nested dialog, and finally saves the
 * node. CreateEntity attaches a new node to its diagram parent.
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
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class PortNodeDialogDataService : EntityAndRevisionViewDataServiceBase<PortNodeDialogData, PortNode, PortNodeRevision>
    {
        /// <summary>
        /// For a new node (null source), the owner id comes from the parent and an empty port
        /// dialog is initialised for that parent.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PortNodeDialogData resultViewData, object parentEntity, PortNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested port data is requested one level shallower and never below zero: depth 2
            // gives 1, while depth 1 and depth 0 both give 0.
            int childDepth = Math.Max(0, depth - 1);
            var owner = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;

                // Grandchild counts are gathered only at depth 1 and are handed to the nested port
                // query.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                
                if (sourceEntity.Port != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PortDialogData>(session, sourceEntity.Port, childDepth, filter, childCounts);
                }

                // A node owned by a block node reports that node as its owner. The internal block
                // diagram is used only when there is no block node.
                if (sourceEntity.BlockNode != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockNode);
                }
                else if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PortDialogData>(session, owner, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PortNode targetEntity, PortNodeDialogData sourceViewData)
        {
            // The node's own name is always cleared and its stereotype is looked up by the name
            // PortNode, whatever the dialog sends.
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("PortNode");

            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // The nested port dialog decides the link. If it is absent, the port is detached. If
            // it is transient, a new port is inserted and the entity created from the returned id
            // is linked. Otherwise the existing port is relinked if its id changed and then
            // updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.Port = null;
            }
            else
            {
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.Port = session.QueryEntity<Port>(entityId);
                }
                else 
                {
                    // Example: a node linked to port A whose dialog now holds port B's id is
                    // relinked to B before B's dialog values are written.
                    if (targetEntity.Port == null ||
                        sourceViewData.SemanticElement.EntityId != session.GetEntityId(targetEntity.Port))
                    {
                        targetEntity.Port = session.QueryEntity<Port>(sourceViewData.SemanticElement.EntityId);
                    }

                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }

            // The node is saved last, after the port it points to has been inserted or updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A null parent returns null without reaching GetType. Otherwise the tests run in order:
        /// BlockNode, InternalBlockDiagram, any other IElement, then a wrapper that is unwrapped
        /// and retried. An unmatched parent also returns null.
        /// </summary>
        protected override PortNode CreateEntity(RiaSession session, object parentEntity)
        {
            PortNode portNodeInstance = null;

            if (parentEntity == null)
            {

            }
            else if (parentEntity is BlockNode)
            {
                var owner = (BlockNode) parentEntity;

                portNodeInstance = new PortNode(session);
                portNodeInstance.BlockNode = owner;
            }
            else if (parentEntity is InternalBlockDiagram)
            {
                var owner = (InternalBlockDiagram)parentEntity;

                portNodeInstance = new PortNode(session);
                portNodeInstance.InternalBlockDiagram = owner;
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement) parentEntity;

                portNodeInstance = new PortNode(session);
                portNodeInstance.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                portNodeInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return portNodeInstance;
        }

        /// <summary>
        /// Revision reading copies only the geometry and the nested port dialog. It sets no owner
        /// id and does nothing for a null source.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PortNodeDialogData resultViewData, object parentEntity, PortNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;

                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                
                if (sourceEntity.Port != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PortDialogData>(session, sourceEntity.Port, childDepth, filter, childCounts);
                }
            }
        }
    }
}
