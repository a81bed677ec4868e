/*
 * Converts standard-port realizes links between their entity wrapper, whose drawing data sits on
 * `Instance`, and their view data, and creates new links under a parent. `CopyFromEntity` fills
 * the view data from a live link: edge-label settings, waypoints, endpoint ids, stereotype, the
 * nested relationship view data, the edge-label view and the owning diagram. When there is no link
 * yet, it seeds defaults instead. `CopyToEntity` writes the view data back, turning ids into
 * entities through `EntityService`, then syncs the nested relationship and saves. `CreateEntity`
 * picks the owner reference from the parent's runtime type. `CopyFromEntityRevision` mirrors the
 * live read for a revision but sets no owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortRealizesLinkViewDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortRealizesLinkViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision>
	{
		/// <summary>
		///  Sets the fields of the resultViewData.  
		///  The objects and child collections are weakly initialized.
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='resultViewData'>Viewdata to set the fields of.</param>
		/// <param name='sourceEntity'>The entity to copy the fields from.</param>
		/// <param name='entityType'>The real type of sourceEntity.</param>
		/// <param name='depth'>Depth of the copying.</param>
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortRealizesLinkViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// The nested relationship is read one level shallower than this link, clamped so it
			// never goes negative: depth 2 gives 1, while depth 1 and depth 0 both give 0.
			int descendingDepth = Math.Max(0, depth - 1);
			var newParentEntity = parentEntity;

			// With no source entity the view data describes a link not yet created, so it starts
			// with the global stereotype looked up by name.
			if (sourceEntity == null)
			{
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortRealizesLink"));
			}

			if (sourceEntity != null)
			{				
				GrandChildCounts gcc = null;
				// Grand-child counts are fetched only when depth is exactly 1. At any other depth
				// `gcc` stays null and is passed as null to the nested query below.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					gcc = GetGrandChildCounts(session, entityId);
				}

								resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				// A missing target or source leaves the matching node id in the view data as it
				// was, rather than clearing it.
				if (sourceEntity.Instance.Target != null)
				{
				    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}

				if (sourceEntity.Instance.Source != null)
				{
				    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				}

				// Without a stereotype on the instance, neither the stereotype id nor the name is
				// set on this path.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.StandardPortRealizesRelationship != null)
				{
					// The nested relationship gets the decremented depth plus the grand-child
					// counts, so at depth 1 it is read at depth 0 with the counts attached.
					resultViewData.StandardPortRealizesRelationship = ViewDataServiceFactory.QueryViewData<StandardPortRealizesLinkSemanticViewData>(session, sourceEntity.StandardPortRealizesRelationship, descendingDepth, filter, gcc);
				}

				// The edge-label view is built from the same instance at the full, undecremented
				// depth, and is queried whether or not the relationship exists.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// A block diagram owner wins over an internal block diagram owner. If neither is
				// set, `OwnerEntityId` is left unchanged.
				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}

				else if (sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
				}

			}
			else
			{
				// For a link not yet created, the owner id comes from the parent that will hold
				// it, when one is given.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// `newParentEntity` is never reassigned, so it is the same object as
				// `parentEntity` here. Both nested view datas are initialized empty against that
				// parent.
				resultViewData.StandardPortRealizesRelationship = ViewDataServiceFactory.InitViewData<StandardPortRealizesLinkSemanticViewData>(session, newParentEntity, descendingDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
			}		
		}

		/// <summary>
		///  Sets the fields of the targetEntity according to the given sourceViewData.
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='targetEntity'>Entity to set the fields of.</param>
		/// <param name='sourceViewData'>The viewdata to copy the fields from.</param>
		protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink targetEntity, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortRealizesLinkViewData sourceViewData)
		{
		    // The default stereotype id is written into the caller's view data itself, and is then
		    // resolved to an entity a few lines below.
		    if (sourceViewData.StereoTypeId == null)
		    {
		        sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortRealizesLink"));
		    }
		
		// The link's name is always cleared, whatever the view data holds.
		targetEntity.Name = "";
		                
				targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
				targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
				targetEntity.Instance.Source = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.SourceNodeId);
				targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);
				
						// Three cases keep the nested relationship in step. A null view data
						// detaches it, a transient one is inserted first so that it gains an id,
						// and an existing one is re-pointed only if needed, then updated.
						if (sourceViewData.StandardPortRealizesRelationship == null)
		{
		    targetEntity.StandardPortRealizesRelationship = null;
		}
		else if (sourceViewData.StandardPortRealizesRelationship.IsTransient)
		{
		    // Inserting returns the new id, which is then loaded as an entity so the link
		    // references a persisted relationship.
		    EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StandardPortRealizesRelationship);
		    targetEntity.StandardPortRealizesRelationship = EntityService.QueryEntity<StandardPortRealizesRelationship>(session, entityId);
		}
		else
		{
			// The reference is replaced only when the link has none or its id differs from the
			// view data's id. Otherwise the current entity is kept.
			if (targetEntity.StandardPortRealizesRelationship == null || sourceViewData.StandardPortRealizesRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPortRealizesRelationship))
			{
				targetEntity.StandardPortRealizesRelationship = EntityService.QueryEntity<StandardPortRealizesRelationship>(session, sourceViewData.StandardPortRealizesRelationship.EntityId);
			}
			// The nested view data is updated whether or not the reference was just replaced.
			ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StandardPortRealizesRelationship);
		}

				
		// Saving comes last so that the link is persisted with its endpoints, stereotype and
		// relationship reference already set.
		session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Parent types are tested in order and the first match wins: block diagram, internal block
		/// diagram, any `IElement`, then a domain wrapper. A wrapper is unwrapped and the call
		/// recurses on its inner instance. If nothing matches, the result is null.
		/// </summary>
		protected override StandardPortRealizesLink CreateEntity(RiaSession session, object parentEntity)
		{
			

			StandardPortRealizesLink entity = null;
			if (parentEntity is BlockDiagram)
			{
				BlockDiagram owner = (BlockDiagram)parentEntity;
				entity = new StandardPortRealizesLink(session);
				entity.BlockDiagram = owner;
			}
			else if (parentEntity is InternalBlockDiagram)
			{
				InternalBlockDiagram owner = (InternalBlockDiagram)parentEntity;
				entity = new StandardPortRealizesLink(session);
				entity.InternalBlockDiagram = owner;
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				entity = new StandardPortRealizesLink(session);
                entity.Instance.Parent = owner;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		///  Sets the fields of the resultViewData.
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='resultViewData'>The viewdata to set the fields of.</param>
		/// <param name='sourceEntity'>The entity to copy the fields from.</param>
		/// <param name='depth'>Depth of the copying.</param>
		protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortRealizesLinkViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRealizesLinkRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Same clamped decrement as in `CopyFromEntity`: depth 1 gives 0 for the nested
			// relationship.
			int descendingDepth = Math.Max(0, depth - 1);
			
			
			// A null revision leaves the view data untouched. Unlike the live read, it sets no
			// default stereotype and no owner.
			if (sourceEntity != null)
			{
				GrandChildCounts gcc = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					gcc = GetGrandChildCounts(session, entityId);
				}

				
								resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				if (sourceEntity.Instance.Target != null)
				{
				    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
				}

				if (sourceEntity.Instance.Source != null)
				{
				    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Source);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.StandardPortRealizesRelationship != null)
				{
					resultViewData.StandardPortRealizesRelationship = ViewDataServiceFactory.QueryViewData<StandardPortRealizesLinkSemanticViewData>(session, sourceEntity.StandardPortRealizesRelationship, descendingDepth, filter, gcc);
				}

				// This edge-label query passes no entity type, unlike the live read, and again
				// uses the full depth.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
			}
			
		}	
	}
}
