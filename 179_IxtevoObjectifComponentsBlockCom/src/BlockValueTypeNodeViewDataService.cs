/*
 * Converts block value type nodes between their stored entities or revision snapshots and client
 * view data, by overriding the hooks of EntityAndRevisionViewDataServiceBase. Reading copies the
 * layout fields from the node's Instance and asks ViewDataServiceFactory for the ValueType child
 * at one level less depth. Writing copies the layout back, inserts, relinks or updates the child,
 * then saves the node. CreateEntity attaches a new node to a diagram or a parent element,
 * unwrapping domain wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;




namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class BlockValueTypeNodeViewDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypeNodeViewData, BlockValueTypeNode, BlockValueTypeNodeRevision>
	{
		/// <summary>
		/// Fills resultViewData from an existing node, or, when sourceEntity is null, prepares view
		/// data for a node that will be created under parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, BlockValueTypeNodeViewData resultViewData, object parentEntity, BlockValueTypeNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Children are read one level shallower, floored at zero: depth 2 gives 1, while depth
			// 1 and depth 0 both give 0.
			int childDepth = Math.Max(0, depth - 1);
			object ownerEntity = parentEntity;
			if (sourceEntity != null) {
				GrandChildCounts childCounts = null;
				// Only at depth 1, where the child is read at depth 0, are the node's grandchild
				// counts fetched and passed with the child query; at any other depth childCounts
				// stays null.
				if (depth == 1) {
					EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
					childCounts = base.GetGrandChildCounts(session, ownerEntityId);
				}
				
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.ValueType != null) {
					resultViewData.ValueType = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeBlockValueTypeViewData>(session, sourceEntity.ValueType, childDepth, filter, childCounts);
				}
				// The owner id comes from the node's diagram; a node without a diagram leaves
				// OwnerEntityId unset here.
				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
			}
			else {
				// With no entity yet, the owner is the given parent, and the ValueType child is
				// initialised against that parent instead of being queried.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.ValueType = ViewDataServiceFactory.InitViewData<BlockValueTypeNodeBlockValueTypeViewData>(session, ownerEntity, childDepth, filter);
			}
		}

		/// <summary>
		/// Layout fields are copied first and the ValueType link is resolved before SaveOrUpdate,
		/// so the saved node carries both.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, BlockValueTypeNode targetEntity, BlockValueTypeNodeViewData sourceViewData)
		{
			targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "BlockValueTypeNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			

			// A null child clears the link, a transient child is inserted and the node is linked
			// to the entity loaded by the new id, and any other child counts as already stored.
			if (sourceViewData.ValueType == null) {
				targetEntity.ValueType = null;
			} else if (sourceViewData.ValueType.IsTransient == true) {
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ValueType);
				targetEntity.ValueType = EntityService.QueryEntity<BlockValueType>(session, id);
			} else {
				// The entity is reloaded only when the node has no ValueType yet or points at
				// another id, so an unchanged link keeps its loaded instance.
				if (targetEntity.ValueType == null || sourceViewData.ValueType.EntityId != EntityService.GetEntityId(session, targetEntity.ValueType)) {
					targetEntity.ValueType = EntityService.QueryEntity<BlockValueType>(session, sourceViewData.ValueType.EntityId);
				}
				// Runs for every stored child, even when the link did not change, so edits made
				// inside the child view data are written as well.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ValueType);
			}
			
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A BlockDiagram parent is tested first and set as the node's diagram, an IElement becomes
		/// the Instance parent, and a domain wrapper is unwrapped with GetInstance and passed
		/// through the same checks again.
		/// </summary>
		protected override BlockValueTypeNode CreateEntity(RiaSession session, object parentEntity)
		{
            BlockValueTypeNode resultEntity = null;
            if (parentEntity is BlockDiagram parentEntityWrapper) {
                resultEntity = new BlockValueTypeNode(session);
                resultEntity.BlockDiagram = parentEntityWrapper;
            }
            else if (parentEntity is IElement element) {
                resultEntity = new BlockValueTypeNode(session);
                resultEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Stays null when parentEntity fits none of the three cases.
            return resultEntity;
		}

		/// <summary>
		/// Reads a revision snapshot the same way CopyFromEntity reads a live node, but it has no
		/// branch for a missing source, so a null sourceEntity leaves resultViewData untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, BlockValueTypeNodeViewData resultViewData, object parentEntity, BlockValueTypeNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {
				GrandChildCounts childCounts = null;
				if (depth == 1) {
					EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
					childCounts = base.GetGrandChildCounts(session, ownerEntityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.ValueType != null) {
					resultViewData.ValueType = ViewDataServiceFactory.QueryViewData<BlockValueTypeNodeBlockValueTypeViewData>(session, sourceEntity.ValueType, childDepth, filter, childCounts);
				}
			}
		}

	}
}
