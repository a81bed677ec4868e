/*
 * Maps initial nodes of a process state machine diagram, and their stored revisions, to and from
 * view data objects. Reading copies position, size and stacking order, and fetches the linked
 * pseudo state as nested semantic view data at one level less depth. Writing pushes the geometry
 * back, resolves the semantic element by inserting, relinking or updating it, and then saves the
 * node. The parent-based CreateEntity builds and attaches new nodes; the view-data overload then
 * clears their name and assigns their stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// Contains the service methods for the ProcessStateMachineInitialNodeViewData view data type
	/// </summary>
	public class ProcessStateMachineInitialNodeViewDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineInitialNodeViewData, ProcessStateMachineInitialNode, ProcessStateMachineInitialNodeRevision>
	{
		/// <summary>
		/// Fills view data from a live initial node. A null sourceEntity instead yields a template
		/// for a node not yet created, owned by parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineInitialNodeViewData resultViewData, Object parentEntity, ProcessStateMachineInitialNode sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// Semantic data is read one level less deep, floored at zero: depth 2 gives 1, and
			// depth 0 stays 0.
			var childDepth = Math.Max(0, depth - 1);
			Object parent = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Only at depth 1 are grandchild counts loaded and handed to the semantic query;
				// at other depths null is passed.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.PseudoState != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineInitialNodeSemanticViewData>(session, sourceEntity.PseudoState, childDepth, filter, grandChildCounts);
				}
				// OwnerEntityId is taken only from the diagram link; a node hung under an element
				// through Instance.Parent leaves it unset.
				if (sourceEntity.StateMachineDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// Without a node, the semantic element comes from InitViewData using the parent,
				// not from a query.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ProcessStateMachineInitialNodeSemanticViewData>(session, parent, childDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProcessStateMachineInitialNode targetEntity, ProcessStateMachineInitialNodeViewData sourceViewData)
		{
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// A null semantic element unlinks the pseudo state, a transient one is inserted and
			// linked, and a persistent one is relinked on an id change and then updated.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.PseudoState = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// The pseudo state must be inserted before it is queried, because its id exists
				// only once InsertViewData returns it.
				var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.PseudoState = EntityService.QueryEntity<PseudoState>(session, id);
			}
			else
			{
				// Comparing ids avoids replacing the linked pseudo state object when the client
				// still refers to the same one.
				if (targetEntity.PseudoState == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.PseudoState))
				{
					targetEntity.PseudoState = EntityService.QueryEntity<PseudoState>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// The node is saved after both the geometry and the pseudo state link are set, so both
			// are persisted in one call.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the node through the parent-based overload, then sets an empty name and the
		/// global stereotype for the initial node type.
		/// </summary>
		protected override ProcessStateMachineInitialNode CreateEntity(RiaSession session, Object parentEntity, ProcessStateMachineInitialNodeViewData sourceViewData)
		{
			var result = CreateEntity(session, parentEntity);
			result.Name = String.Empty;
			result.StereoType = session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineInitialNode));
			return result;
		}

		protected override ProcessStateMachineInitialNode CreateEntity(RiaSession session, Object parentEntity)
		{
			ProcessStateMachineInitialNode result = null;
            // Diagrams are tested before IElement, so a parent that is both becomes the node's
            // StateMachineDiagram rather than its Instance.Parent.
            if (parentEntity is ProcessStateMachineDiagram)
            {
				var parent = (ProcessStateMachineDiagram)parentEntity;
				result = new ProcessStateMachineInitialNode(session);
				
				result.StateMachineDiagram = parent;
            }
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				result = new ProcessStateMachineInitialNode(session);
				result.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				IDomainEntityWrapper parentWrapper = (IDomainEntityWrapper)parentEntity;
				result = CreateEntity(session, parentWrapper.GetInstance());
			}
			return result;
		}

		/// <summary>
		/// Reads a stored revision like CopyFromEntity, but without setting OwnerEntityId. A null
		/// revision leaves resultViewData untouched rather than producing a template.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineInitialNodeViewData resultViewData, Object parentEntity, ProcessStateMachineInitialNodeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			var childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.PseudoState != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateMachineInitialNodeSemanticViewData>(session, sourceEntity.PseudoState, childDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
