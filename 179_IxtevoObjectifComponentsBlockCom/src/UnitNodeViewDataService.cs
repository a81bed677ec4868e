/*
 * Translates unit nodes on block diagrams between persisted entities, revision snapshots and the
 * view data exchanged with clients, as the concrete hooks of EntityAndRevisionViewDataServiceBase.
 * Reading copies the layout fields from the node's Instance and loads the Unit child one depth
 * level lower via ViewDataServiceFactory. Writing applies the layout, resolves the Unit link by
 * inserting, reloading or updating it, and saves the node. New nodes are attached to a diagram or
 * element, with domain wrappers unwrapped first.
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
	public class UnitNodeViewDataService : EntityAndRevisionViewDataServiceBase<UnitNodeViewData, UnitNode, UnitNodeRevision>
	{
		/// <summary>
		/// With a stored node it copies layout, the Unit child and the owner id; with a null
		/// sourceEntity it prepares view data for a new node under parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, UnitNodeViewData resultViewData, object parentEntity, UnitNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The depth given to the child drops by one but never below zero, so depth 1 and depth
			// 0 both read the Unit at depth 0.
			int childDepth = Math.Max(0, depth - 1);
			object ownerEntity = parentEntity;
			if (sourceEntity != null) {
				GrandChildCounts childCounts = null;
				// At depth 1 the node's grandchild counts are fetched and sent with the Unit
				// query; at other depths childCounts is null.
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
				if (sourceEntity.Unit != null) {
					resultViewData.Unit = ViewDataServiceFactory.QueryViewData<UnitNodeUnitViewData>(session, sourceEntity.Unit, childDepth, filter, childCounts);
				}
				// Without a diagram the owner id is not set from this node.
				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
			}
			else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// The Unit child is initialised against the parent, since no stored Unit exists to
				// query.
				resultViewData.Unit = ViewDataServiceFactory.InitViewData<UnitNodeUnitViewData>(session, ownerEntity, childDepth, filter);
			}
		}

		/// <summary>
		/// Applies the layout fields and the Unit link from the view data and saves the node after
		/// both are in place.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, UnitNode targetEntity, UnitNodeViewData sourceViewData)
		{
			targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "UnitNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			

			// A null Unit clears the link; a transient Unit is inserted and the entity with the
			// returned id is linked.
			if (sourceViewData.Unit == null) {
				targetEntity.Unit = null;
			} else if (sourceViewData.Unit.IsTransient == true) {
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Unit);
				targetEntity.Unit = EntityService.QueryEntity<Unit>(session, id);
			} else {
				// A stored Unit is reloaded only when the node has none or a different id is sent.
				if (targetEntity.Unit == null || sourceViewData.Unit.EntityId != EntityService.GetEntityId(session, targetEntity.Unit)) {
					targetEntity.Unit = EntityService.QueryEntity<Unit>(session, sourceViewData.Unit.EntityId);
				}
				// Updates the stored Unit every time, so changes inside its view data are kept
				// even when the link stays the same.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Unit);
			}
			
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Diagram parents are checked before element parents; a wrapper is unwrapped with
		/// GetInstance and checked again, and no match leaves the result null.
		/// </summary>
		protected override UnitNode CreateEntity(RiaSession session, object parentEntity)
		{
            UnitNode resultEntity = null;
            if (parentEntity is BlockDiagram parentEntityWrapper) {
                resultEntity = new UnitNode(session);
                resultEntity.BlockDiagram = parentEntityWrapper;
            }
            else if (parentEntity is IElement element) {
                resultEntity = new UnitNode(session);
                resultEntity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
		}

		/// <summary>
		/// Revision counterpart of CopyFromEntity, copying the same layout fields and the Unit
		/// child; a null sourceEntity leaves resultViewData unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UnitNodeViewData resultViewData, object parentEntity, UnitNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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
				if (sourceEntity.Unit != null) {
					resultViewData.Unit = ViewDataServiceFactory.QueryViewData<UnitNodeUnitViewData>(session, sourceEntity.Unit, childDepth, filter, childCounts);
				}
			}
		}

	}
}
