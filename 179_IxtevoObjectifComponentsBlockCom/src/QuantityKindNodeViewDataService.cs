/*
 * Maps quantity kind nodes on block diagrams to and from their view data, in both live and
 * revision form, by filling in the hooks of EntityAndRevisionViewDataServiceBase. Reads copy
 * position, size, z-order and expansion from the node's Instance and fetch the QuantityKind child
 * one depth level lower through ViewDataServiceFactory. Writes push those fields back, resolve the
 * QuantityKind link by inserting, reloading or updating it, and then save the node. Creation hangs
 * a new node under a diagram or element, unwrapping domain wrappers when needed.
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
	public class QuantityKindNodeViewDataService : EntityAndRevisionViewDataServiceBase<QuantityKindNodeViewData, QuantityKindNode, QuantityKindNodeRevision>
	{
		/// <summary>
		/// Has two modes: with a sourceEntity it copies the stored node, and without one it builds
		/// starting view data for a node to be created under parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, QuantityKindNodeViewData resultViewData, object parentEntity, QuantityKindNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// For example, a request at depth 3 reads the QuantityKind child at depth 2; the floor
			// keeps depth 0 from producing -1.
			int childDepth = Math.Max(0, depth - 1);
			object ownerEntity = parentEntity;
			if (sourceEntity != null) {
				GrandChildCounts childCounts = null;
				// Grandchild counts are looked up only when depth is 1, which is when the child
				// itself is read at depth 0; otherwise null is passed on.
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
				if (sourceEntity.QuantityKind != null) {
					resultViewData.QuantityKind = ViewDataServiceFactory.QueryViewData<QuantityKindNodeQuantityKindViewData>(session, sourceEntity.QuantityKind, childDepth, filter, childCounts);
				}
				// OwnerEntityId is taken from the diagram the node belongs to, and is not set here
				// when there is none.
				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
			}
			else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// The child is initialised from the same parent that supplied the owner id,
				// because there is no stored QuantityKind to query yet.
				resultViewData.QuantityKind = ViewDataServiceFactory.InitViewData<QuantityKindNodeQuantityKindViewData>(session, ownerEntity, childDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, QuantityKindNode targetEntity, QuantityKindNodeViewData sourceViewData)
		{
			targetEntity.Instance.Name = "";
            // The stereotype is looked up by the node type name on every write, so existing nodes
            // are set to it as well as new ones.
            targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "QuantityKindNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			

			// Three cases: no child unlinks the QuantityKind, a transient child is inserted first
			// and its new id is used to load the entity to link, and a stored child is relinked if
			// needed and then updated.
			if (sourceViewData.QuantityKind == null) {
				targetEntity.QuantityKind = null;
			} else if (sourceViewData.QuantityKind.IsTransient == true) {
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.QuantityKind);
				targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, id);
			} else {
				// Reloading happens only when there is no current QuantityKind or its id differs
				// from the one sent, which leaves an unchanged link as it is.
				if (targetEntity.QuantityKind == null || sourceViewData.QuantityKind.EntityId != EntityService.GetEntityId(session, targetEntity.QuantityKind)) {
					targetEntity.QuantityKind = EntityService.QueryEntity<QuantityKind>(session, sourceViewData.QuantityKind.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.QuantityKind);
			}
			
			// Saving comes last, after all fields and the QuantityKind link have been applied to
			// the node.
			session.SaveOrUpdate(targetEntity);
		}

		protected override QuantityKindNode CreateEntity(RiaSession session, object parentEntity)
		{
            QuantityKindNode resultEntity = null;
            // The order of the checks matters: a BlockDiagram parent sets the node's diagram
            // before any IElement check, and an IElement is linked through Instance.Parent.
            if (parentEntity is BlockDiagram parentEntityWrapper) {
                resultEntity = new QuantityKindNode(session);
                resultEntity.BlockDiagram = parentEntityWrapper;
            }
            else if (parentEntity is IElement element) {
                resultEntity = new QuantityKindNode(session);
                resultEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // Unwraps a domain entity wrapper and retries with its inner instance, so a
                // wrapped diagram or element ends up in one of the branches above.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returned as null if parentEntity is neither a diagram, an element nor a wrapper.
            return resultEntity;
		}

		/// <summary>
		/// Copies the same fields from a revision, fetching the QuantityKind child at the reduced
		/// depth, and does nothing when sourceEntity is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, QuantityKindNodeViewData resultViewData, object parentEntity, QuantityKindNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
				if (sourceEntity.QuantityKind != null) {
					resultViewData.QuantityKind = ViewDataServiceFactory.QueryViewData<QuantityKindNodeQuantityKindViewData>(session, sourceEntity.QuantityKind, childDepth, filter, childCounts);
				}
			}
		}

	}
}
