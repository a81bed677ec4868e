/*
 * Converts port part node diagram shapes between the PortPartNode entity or its revision and
 * PortPartNodeViewData. Both read paths copy z-order, compartment heights, size and position from
 * the instance and load the linked port part's view data one level shallower, passing grand-child
 * counts that exist only for a depth 1 request. Reading an entity also records its owner, part
 * node first and reference node second, and a missing entity yields an empty port part view seeded
 * from the parent. CopyToEntity writes geometry back, resets name and stereotype, resolves the
 * port part link and saves; CreateEntity attaches a new node by parent type.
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
	// Begin View Data Service PortPartNodeViewDataService

  /// <summary>
  /// View data service class for <see cref="PortPartNodeViewData"/>
  /// </summary>
	public class PortPartNodeViewDataService : 
		EntityAndRevisionViewDataServiceBase<PortPartNodeViewData, PortPartNode, PortPartNodeRevision>
	{
		/// <inherited/>
		protected override void CopyFromEntity(
			RiaSession session,
			PortPartNodeViewData resultViewData,
			object parentEntity,
			PortPartNode sourceEntity,
			Type entityType,
			int depth,
      IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// The nested view is requested one level shallower, clamped at zero: depth 2 gives 1,
			// and depth 0 gives 0 rather than -1.
			int childDepth = Math.Max(0, depth - 1);
			object parentEntityNext = parentEntity;
			if (sourceEntity != null)
			{
        GrandChildCounts grandChildCounts = null;
			    // Counts are gathered only when this node is the top of the request (depth 1);
			    // otherwise null goes to the nested query.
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
				if (sourceEntity.PortPart != null)
				{
					// The port part view is loaded at childDepth together with the counts from
					// above.
					resultViewData.PortPart = ViewDataServiceFactory.QueryViewData<PortPartNodePortPartViewData>(session, sourceEntity.PortPart, childDepth, filter, grandChildCounts);
				}
        // The part node wins as owner; the reference node is consulted only when there is no part
        // node, and with neither the owner id stays unset.
        if (sourceEntity.PartNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PartNode);
        }
        else if (sourceEntity.ReferenceNode != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceNode);
        }
			}
			else
			{
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // For a node not yet created, an empty port part view is built from the parent so it can
        // be filled in before insertion.
        resultViewData.PortPart = ViewDataServiceFactory.InitViewData<PortPartNodePortPartViewData>(session, parentEntityNext, childDepth, filter);
			}
		}

    /// <inherited/>
    protected override void CopyFromEntityRevision(
      RiaSession session,
      PortPartNodeViewData resultViewData,
      object parentEntity,
      PortPartNodeRevision sourceEntity,
      int depth,
      IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
    {
      // Revisions use the same depth and count rules but record no owner, and a null revision
      // leaves the view as it is.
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
        if (sourceEntity.PortPart != null)
        {
          resultViewData.PortPart = ViewDataServiceFactory.QueryViewData<PortPartNodePortPartViewData>(session, sourceEntity.PortPart, childDepth, filter, grandChildCounts);
        }
      }
    }

		/// <inherited/>
		protected override void CopyToEntity(RiaSession session, PortPartNode targetEntity, PortPartNodeViewData sourceViewData)
		{
			// The name is always cleared and the stereotype always set to the global
			// "PortPartNode" one, whatever the view data holds.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("PortPartNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// Three outcomes for the link: a null view removes it, a transient view creates a new
			// port part, and a persisted view is relinked if needed and updated.
			if (sourceViewData.PortPart == null)
			{
				targetEntity.PortPart = null;
			}
			else if (sourceViewData.PortPart.IsTransient)
			{
				// The id returned by InsertViewData identifies the port part just created, and
				// loading it gives the entity the node must reference.
				EntityId newRevId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PortPart);
				targetEntity.PortPart = EntityService.QueryEntity<PortPart>(session, newRevId);
			}
			else
			{
				// The reference is swapped only when absent or pointing at a different id, so
				// relinking happens only on a real change.
				if (targetEntity.PortPart == null || sourceViewData.PortPart.EntityId != EntityService.GetEntityId(session, targetEntity.PortPart))
				{
					targetEntity.PortPart = EntityService.QueryEntity<PortPart>(session, sourceViewData.PortPart.EntityId);
				}
				// The linked port part's fields are updated in both cases, after the reference has
				// been settled.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PortPart);
			}
			// Saving at the end persists the geometry and the final port part link together.
			session.SaveOrUpdate(targetEntity);
		}

		/// <inherited/>
		protected override PortPartNode CreateEntity(RiaSession session, object parentEntity)
		{
		    PortPartNode result = null;
			// PartNode and ReferenceNode are tried before the general IElement case, and the first
			// match decides where the new node hangs.
			if (parentEntity is PartNode)
			{
				PartNode entity = (PartNode) parentEntity;
				result = new PortPartNode(session);
				result.PartNode = entity;
			}
			else if (parentEntity is ReferenceNode)
			{
				ReferenceNode entity = (ReferenceNode) parentEntity;
				result = new PortPartNode(session);
				result.ReferenceNode = entity;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement entity = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) parentEntity;
				result = new PortPartNode(session);
				result.Instance.Parent = entity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call recurses, so wrapped part or reference nodes
				// are attached like bare ones.
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			// The result stays null when the parent is none of the tested types.
			return result;
		}
	}

	// End View Data Service
}
