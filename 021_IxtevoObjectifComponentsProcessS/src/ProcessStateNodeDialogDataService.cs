/*
 * Maps a state node on a process state machine diagram to dialog view data: its layout values plus
 * the state it shows as a nested semantic element. Reading copies the node's Instance geometry and
 * queries the state's dialog view data one level shallower. Writing copies the geometry back and
 * then either clears the state, inserts a new state from transient view data, or rebinds to and
 * updates an existing one. Creation attaches the node to a diagram or a parent element, giving it
 * an empty name and the global stereotype for the node type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class ProcessStateNodeDialogDataService : EntityViewDataServiceBase<ProcessStateNodeDialogData, ProcessStateMachineStateNode>
	{
		/// <summary>
		/// The nested state uses newDepth, one less than depth but never below zero; for example
		/// depth 2 gives 1, and depth 0 stays 0.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProcessStateNodeDialogData resultViewData, object parentEntity, ProcessStateMachineStateNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			object semanticObjectParent = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// The grandchild counts exist only at depth 1 and are handed to the nested state
				// query; at other depths null is passed.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// The geometry comes from the node's Instance object, not from the node itself,
				// and the write path uses the same fields.
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				// A node without a state leaves SemanticElement null, and the write path then
				// clears the state.
				if (sourceEntity.State != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ProcessStateDialogData>(session, sourceEntity.State, newDepth, filter, grandChildCounts);
				}
				if (sourceEntity.StateMachineDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StateMachineDiagram);
				}
			}
			else
			{
				// For a new node, empty state view data are initialised against the same parent,
				// so the dialog can create node and state together.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ProcessStateDialogData>(session, semanticObjectParent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProcessStateMachineStateNode targetEntity, ProcessStateNodeDialogData sourceViewData)
		{
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			
			// The three branches follow the nested view data: null detaches the state, transient
			// view data are inserted as a new state, and persisted view data are updated in place.
			if (sourceViewData.SemanticElement is null)
			{
				targetEntity.State = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				// Insert new semantic element from ViewData via corresponding ViewDataService
				EntityId semanticElementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				// The inserted state is reloaded by the id that the insert returns, so the node
				// refers to the stored entity.
				targetEntity.State = EntityService.QueryEntity<IState>(session, semanticElementId);
			}
			else
			{
				// The state is rebound only when the node has none or points at a different id
				// than the view data, so an unchanged link is not queried again.
				if (targetEntity.State == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.State))
				{
					targetEntity.State = EntityService.QueryEntity<IState>(session, sourceViewData.SemanticElement.EntityId);
				}
				// Update existing semantic element from ViewData via corresponding ViewDataService
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Any parent that the two-argument overload does not handle yields null, and this method
		/// would then fail on the name assignment.
		/// </summary>
		protected override ProcessStateMachineStateNode CreateEntity(RiaSession session, object parentEntity, ProcessStateNodeDialogData sourceViewData)
		{
			ProcessStateMachineStateNode e = this.CreateEntity(session, parentEntity);

			e.Name = String.Empty;
			// The stereotype is looked up by the node's own type, so every new node gets the
			// session's global stereotype for that type.
			e.StereoType = session.GetGlobalStereoTypeByType(typeof(ProcessStateMachineStateNode));

			return e;
		}

		protected override ProcessStateMachineStateNode CreateEntity(RiaSession session, object parentEntity)
		{
			ProcessStateMachineStateNode e = null;

			// A diagram parent sets StateMachineDiagram, while an element parent sets
			// Instance.Parent; the diagram check comes first.
			if (parentEntity is ProcessStateMachineDiagram)
			{
				ProcessStateMachineDiagram ieParentEntity = parentEntity as ProcessStateMachineDiagram;
				e = new ProcessStateMachineStateNode(session);
				e.StateMachineDiagram = ieParentEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement ieParentEntity = parentEntity as IElement;
				e = new ProcessStateMachineStateNode(session);
				e.Instance.Parent = ieParentEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and passed back through this same method, so a wrapped
				// diagram or element resolves like an unwrapped one.
				e = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return e;
		}
	}
}
