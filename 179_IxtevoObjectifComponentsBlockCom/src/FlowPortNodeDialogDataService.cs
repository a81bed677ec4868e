/*
 * Maps a FlowPortNode, the diagram shape of a flow port, to and from FlowPortNodeDialogData, and
 * creates new nodes under a diagram parent. CopyFromEntity copies the node's position, size and
 * z-order, and nests a FlowPortDialogData for the port it shows at one level less depth.
 * CopyToEntity writes the geometry back, links the nested port by inserting, rebinding or updating
 * it, and then saves the node. CreateEntity attaches a new node to a BlockNode, an
 * InternalBlockDiagram or another element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class FlowPortNodeDialogDataService : EntityViewDataServiceBase<FlowPortNodeDialogData, FlowPortNode>
	{
		protected override void CopyFromEntity(RiaSession session, FlowPortNodeDialogData resultViewData, object parentEntity, FlowPortNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth for the nested port is one level less, never below zero: depth 1 gives 0.
			int depth_m1 = Math.Max(0, depth - 1);
			object defaultParentEntity = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed on to the nested port
				// query; at other depths null is passed.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.FlowPort != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<FlowPortDialogData>(session, sourceEntity.FlowPort, depth_m1, filter, grandChildCounts);
				}
				// A BlockNode is taken as owner before an InternalBlockDiagram, and with neither
				// set, OwnerEntityId stays unset.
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
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// For a new node, the nested port is initialised against the parent unchanged, one
				// level less deep.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<FlowPortDialogData>(session, defaultParentEntity, depth_m1, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, FlowPortNode targetEntity, FlowPortNodeDialogData sourceViewData)
		{
			// The node's own name is always blanked, and its stereotype is looked up by a fixed
			// name, since the visible name is carried by the nested FlowPortDialogData.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("FlowPortNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// A null nested port unlinks it. A transient one is inserted first and then loaded
			// back by the returned id, so the node refers to the stored entity. Otherwise the link
			// is rebound only when the id changed, and the port's fields are then updated.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.FlowPort = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.FlowPort = EntityService.QueryEntity<FlowPort>(session, entityId);
			}
			else
			{
				if ((targetEntity.FlowPort == null) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.FlowPort)))
				{
					targetEntity.FlowPort = EntityService.QueryEntity<FlowPort>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override FlowPortNode CreateEntity(RiaSession session, object parentEntity)
		{
			FlowPortNode entity = null;
			// The specific diagram parents are tested before IElement so they set their own link.
			// A wrapper is unwrapped recursively, and an unmatched parent yields null.
			if (parentEntity is BlockNode)
			{
				BlockNode parentEntity_m = (BlockNode)parentEntity;
				entity = new FlowPortNode(session);
				entity.BlockNode = parentEntity_m;
			}
			else if (parentEntity is InternalBlockDiagram)
			{
				InternalBlockDiagram parentEntity_m = (InternalBlockDiagram)parentEntity;
				entity = new FlowPortNode(session);
				entity.InternalBlockDiagram = parentEntity_m;
			}
			else if (parentEntity is IElement)
			{
				IElement parentEntity_m = (IElement)parentEntity;
				entity = new FlowPortNode(session);
				entity.Instance.Parent = parentEntity_m;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
