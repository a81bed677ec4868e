/*
 * Maps a standard port node, which carries a position, a size and a z-index, to and from its
 * dialog view data. CopyFromEntity copies the geometry, nests the dialog data of the node's
 * standard port at one level less depth, and takes the owner id from the node's block node or,
 * failing that, from its internal block diagram. CreateEntity attaches a new node to a block node,
 * an internal block diagram or an element, unwrapping wrapper parents first. CopyToEntity writes
 * the geometry, then decides which port the node refers to, clearing it, inserting a new one or
 * switching to and updating an existing one, and saves the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

	public class StandardPortNodeDialogDataService : EntityViewDataServiceBase<StandardPortNodeDialogData, StandardPortNode>
	{
		protected override void CopyFromEntity(RiaSession session, StandardPortNodeDialogData resultViewData, object parentEntity, StandardPortNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

			// The nested port is read one level shallower, clamped at zero: depth 3 gives 2, depth
			// 1 gives 0, and depth 0 stays 0.
			int newDepth = Math.Max(0, depth-1);
			// The parent is passed on as the parent of a new nested port when the node does not
			// exist yet.
			object dialogEntity = parentEntity;

			if(sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the grandchild counts are computed and handed to the nested port
				// query; at any other depth null is passed.
				if(1 == depth)
				{
				    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
				    grandChildCounts = GetGrandChildCounts(session, ownerId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.StandardPort != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StandardPortDialogData>(session, sourceEntity.StandardPort, newDepth, filter, grandChildCounts);
				}

				// A block node owner takes precedence and returns early, so a node holding both a
				// block node and a diagram reports the block node. With neither, OwnerEntityId is
				// not set.
				if(sourceEntity.BlockNode != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockNode);
					return;
				}

                if(sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
					return;
				}

			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

                // Without a node, the nested port data is initialised against the parent, one
                // level shallower.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StandardPortDialogData>(session, dialogEntity,newDepth, filter);
			}
		}

		protected override StandardPortNode CreateEntity(RiaSession session, object parentEntity)
		{
			StandardPortNode entity = null;
			// Parents are tested in order: block node, then internal block diagram, then element,
			// then wrapper. Null is returned when none match.
			if(parentEntity is BlockNode)
			{
                BlockNode block = (BlockNode)parentEntity;
				entity = new StandardPortNode(session);
				entity.BlockNode = block;
			}
			else if(parentEntity is InternalBlockDiagram)
			{
                InternalBlockDiagram diagram = (InternalBlockDiagram)parentEntity;
				entity = new StandardPortNode(session);
				entity.InternalBlockDiagram = diagram;
			}

            // Domain-centric
            // If we are creating some other parent entity, let the domain object know that we need to create
            // a standard port node ourselves, since ownership isn't determined in the view data object
            else if(parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new StandardPortNode(session);
                entity.Instance.Parent = element;
            }

            // Usage-centric
            // This allows services to delegate requests for creating entities by passing
            // wrapper objects to the caller service.
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = (CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()));
			}

			return entity;
		}

	    protected override void CopyToEntity(RiaSession session, StandardPortNode targetEntity, StandardPortNodeDialogData sourceViewData)
	    {
	        // Element
	        targetEntity.Instance.Name = "";
	        // On each save the node's own name is blanked and its stereotype is looked up by the
	        // name StandardPortNode.
	        targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("StandardPortNode");

            // Custom
		    targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			// Geometry is copied as given, with no range checks.
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// A missing semantic element detaches the port from the node without deleting the
			// port.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.StandardPort = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// A transient port is inserted first to obtain its id and is then loaded, so the
				// node refers to the stored entity.
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.StandardPort = EntityService.QueryEntity<StandardPort>(session, id);
			}
			else
			{
				// The reference changes only when the ids differ. For example, a node pointing to
				// port A with view data carrying port B's id is switched to B, after which B's
				// data is updated.
				if (targetEntity.StandardPort == null || sourceViewData.SemanticElement.EntityId !=
					EntityService.GetEntityId(session, targetEntity.StandardPort))
					targetEntity.StandardPort = EntityService.QueryEntity<StandardPort>(session, sourceViewData.SemanticElement.EntityId);

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// The node is saved after its port reference is resolved, so the reference it stores
			// is the final one.
			session.SaveOrUpdate(targetEntity);
		}
	}
}
