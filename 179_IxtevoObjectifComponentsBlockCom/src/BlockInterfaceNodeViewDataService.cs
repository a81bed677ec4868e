/*
 * Converts block interface nodes, which are diagram shapes, and their revisions to and from view
 * data. Reading copies the node's position, size, z-order, expansion state and compartment
 * heights. When a block interface is attached, its view data is nested one depth level lower.
 * Writing copies the geometry back, forces a fixed name and stereotype, and resolves, inserts or
 * updates the referenced block interface before saving. A null source entity produces a blank
 * template owned by the given parent, with an initialised nested interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class BlockInterfaceNodeViewDataService : EntityAndRevisionViewDataServiceBase<BlockInterfaceNodeViewData, BlockInterfaceNode, BlockInterfaceNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, BlockInterfaceNodeViewData resultViewData, object parentEntity, BlockInterfaceNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested data is loaded one level shallower, clamped at zero: depth 3 gives 2, and
			// depth 0 stays 0 instead of going to -1.
			int childDepth = Math.Max(0, depth - 1);
			// This alias is read only in the null-source branch, where it seeds the nested
			// interface template.
			var blockInterfaceParent = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are looked up for this node's id only at depth exactly 1. At
				// any other depth, null is handed to the nested interface query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// With no attached interface, the view data's BlockInterface is left as it was.
				if (sourceEntity.BlockInterface != null)
				{
					resultViewData.BlockInterface = ViewDataServiceFactory.QueryViewData<BlockInterfaceNodeBlockInterfaceViewData>(session, sourceEntity.BlockInterface, childDepth, filter, grandChildCounts);
				}
				// BlockDiagram is preferred as owner over InternalBlockDiagram. If neither is set,
				// OwnerEntityId is not assigned.
				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				} else if (sourceEntity.InternalBlockDiagram != null)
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
				// A new node's view data always carries an initialised interface template, built
				// against the same parent entity.
				resultViewData.BlockInterface = ViewDataServiceFactory.InitViewData<BlockInterfaceNodeBlockInterfaceViewData>(session, blockInterfaceParent, childDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, BlockInterfaceNode targetEntity, BlockInterfaceNodeViewData sourceViewData)
		{
			// Every write clears the name and resets the stereotype to the global
			// "BlockInterfaceNode" one, whatever the view data holds.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("BlockInterfaceNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// There are three cases: a null interface detaches it; a transient one is inserted
			// first and then loaded back by its new id; an existing one is re-pointed only when
			// its id differs, and is then updated from its view data.
			if (sourceViewData.BlockInterface == null)
			{
				targetEntity.BlockInterface = null;
			} else if (sourceViewData.BlockInterface.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.BlockInterface);
				targetEntity.BlockInterface = EntityService.QueryEntity<BlockInterface>(session, entityId);
			} else
			{
				if (targetEntity.BlockInterface == null || sourceViewData.BlockInterface.EntityId != EntityService.GetEntityId(session, targetEntity.BlockInterface))
				{
					targetEntity.BlockInterface = EntityService.QueryEntity<BlockInterface>(session, sourceViewData.BlockInterface.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.BlockInterface);
			}
			// The node is saved only after its interface reference has been resolved, so an
			// inserted interface is already persisted when the node refers to it.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Parent checks run in order: BlockDiagram, then InternalBlockDiagram, then any IElement.
		/// A wrapper is unwrapped and the method recurses on its instance. If nothing matches, null
		/// is returned.
		/// </summary>
		protected override BlockInterfaceNode CreateEntity(RiaSession session, object parentEntity)
		{
			BlockInterfaceNode entity = null;
			if (parentEntity is BlockDiagram) {
				var ownerEntity = (BlockDiagram)parentEntity;
				entity = new BlockInterfaceNode(session);
				entity.BlockDiagram = ownerEntity;
			} else
			if (parentEntity is InternalBlockDiagram) {
				var ownerEntity = (InternalBlockDiagram)parentEntity;
				entity = new BlockInterfaceNode(session);
				entity.InternalBlockDiagram = ownerEntity;
			} else
			if (parentEntity is IElement) {
				var entityParentField = (IElement)parentEntity;
				entity = new BlockInterfaceNode(session);
				entity.Instance.Parent = entityParentField;
			} else
			if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		/// This mirrors CopyFromEntity for a revision, but it never sets OwnerEntityId and leaves
		/// the view data untouched when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, BlockInterfaceNodeViewData resultViewData, object parentEntity, BlockInterfaceNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.BlockInterface != null)
				{
					resultViewData.BlockInterface = ViewDataServiceFactory.QueryViewData<BlockInterfaceNodeBlockInterfaceViewData>(session, sourceEntity.BlockInterface, childDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
