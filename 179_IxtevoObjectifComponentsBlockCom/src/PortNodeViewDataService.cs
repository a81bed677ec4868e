/*
 * Converts port node diagram shapes between the PortNode entity or its revision and
 * PortNodeViewData. Both read paths copy z-order, compartment heights, size and position from the
 * instance and load the linked port's view data one level shallower, with grand-child counts that
 * are computed only at depth 1. The entity path also records the owner, preferring the block node
 * over the internal block diagram, and seeds an empty port view when there is no entity.
 * CopyToEntity writes geometry back, resolves the port link and saves; CreateEntity attaches a new
 * node to its parent by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	// Begin View Data Service PortNodeViewDataService

  /// <summary>
  /// View data service class for <see cref="PortNodeViewData"/>
  /// </summary>
	public class PortNodeViewDataService : 
		EntityAndRevisionViewDataServiceBase<PortNodeViewData, PortNode, PortNodeRevision>
	{
		/// <inherited/>
		protected override void CopyFromEntity(
			RiaSession session,
			PortNodeViewData resultViewData,
			object parentEntity,
			PortNode sourceEntity,
			Type entityType,
			int depth,
      IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Children are loaded one level shallower and never below zero: depth 3 gives 2, while
			// depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);
			object parentEntityNext = parentEntity;
			if (sourceEntity != null)
			{
        GrandChildCounts grandChildCounts = null;
			    // Grand-child counts are fetched only for a top-level request (depth 1); at any
			    // other depth null is passed on to the port query.
			    if (depth == 1)
			    {
			        EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
              grandChildCounts = GetGrandChildCounts(session, entityId);
			    }
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Port != null)
				{
					// The port view is built at childDepth and receives the counts gathered above,
					// which are null unless depth was 1.
					resultViewData.Port = ViewDataServiceFactory.QueryViewData<PortNodePortViewData>(session, sourceEntity.Port, childDepth, filter, grandChildCounts);
				}
        // The block node is preferred as owner; the internal block diagram is used only when no
        // block node is set.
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
        // For a node being created, the port view is initialised from the parent so the client
        // gets an empty port to fill in.
        resultViewData.Port = ViewDataServiceFactory.InitViewData<PortNodePortViewData>(session, parentEntityNext, childDepth, filter);
			}
		}

    /// <inherited/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      PortNodeViewData resultViewData,
      object parentEntity,
      PortNodeRevision sourceEntity,
      int depth,
      IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      // The revision path follows the same depth rule but sets no owner id and, for a null
      // revision, leaves the view untouched.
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
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        if (sourceEntity.Port != null)
        {
          resultViewData.Port = ViewDataServiceFactory.QueryViewData<PortNodePortViewData>(session, sourceEntity.Port, childDepth, filter, grandChildCounts);
        }
      }
    }

		/// <inherited/>
		protected override void CopyToEntity(RiaSession session, PortNode targetEntity, PortNodeViewData sourceViewData)
		{
			// Every save blanks the instance name and resets the stereotype to the global
			// "PortNode" one, regardless of the incoming view data.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("PortNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// The port link has three cases: a null view clears it, a transient view is inserted
			// as a new port, and an existing view is linked and updated.
			if (sourceViewData.Port == null)
			{
				targetEntity.Port = null;
			}
			else if (sourceViewData.Port.IsTransient)
			{
				// InsertViewData returns the id of the newly created port, which is then loaded so
				// the node can reference the persisted entity.
				EntityId newRevId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Port);
				targetEntity.Port = EntityService.QueryEntity<Port>(session, newRevId);
			}
			else
			{
				// The link is replaced only when it is missing or points to a different id than
				// the view, so an unchanged link is not reloaded.
				if (targetEntity.Port == null || sourceViewData.Port.EntityId != EntityService.GetEntityId(session, targetEntity.Port))
				{
					targetEntity.Port = EntityService.QueryEntity<Port>(session, sourceViewData.Port.EntityId);
				}
				// The port's own data is updated whether or not the link changed.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Port);
			}
			// Saving last persists the geometry together with whichever port link was settled
			// above.
			session.SaveOrUpdate(targetEntity);
		}

		/// <inherited/>
		protected override PortNode CreateEntity(RiaSession session, object parentEntity)
		{
		    PortNode result = null;
			// The concrete owner types are checked before the general IElement case, and the first
			// match decides which reference the new node gets.
			if (parentEntity is BlockNode)
			{
				BlockNode entity = (BlockNode) parentEntity;
				result = new PortNode(session);
				result.BlockNode = entity;
			}
			else if (parentEntity is InternalBlockDiagram)
			{
				InternalBlockDiagram entity = (InternalBlockDiagram) parentEntity;
				result = new PortNode(session);
				result.InternalBlockDiagram = entity;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement entity = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) parentEntity;
				result = new PortNode(session);
				result.Instance.Parent = entity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and the method recurses, so a wrapped BlockNode or
				// InternalBlockDiagram is attached like a bare one.
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			// Null is returned when the parent matches none of the tested types.
			return result;
		}
	}

	// End View Data Service
}
