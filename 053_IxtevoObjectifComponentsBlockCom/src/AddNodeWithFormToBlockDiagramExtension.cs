/*
 * Places a node for a semantic entity on a block diagram from form data and can also file it under
 * a lane. AddNodeToDiagram runs an empty validation hook and has
 * RiaDiagramService.ExecuteCreateNode create the node. It then reads the node back by its new id
 * and hands it to CreateDiagramLaneNodeReference. Each failed step records an error server message
 * on the session, then throws an exception carrying a fixed message key. IsSemanticEntityTypeValid
 * limits placeable types by exact full-name lookup in a static set.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	public class AddNodeWithFormToBlockDiagramExtension : AddNodeToDiagramExtensionBase<BlockDiagram>
	{
		/// <summary>
		/// Entries match by exact, case-sensitive full name. Entries written with typeof follow
		/// renames; a literal string for a moved or renamed type would simply stop matching, and
		/// that type would be rejected.
		/// </summary>
		private static HashSet<string> ValidSemanticTypes = new HashSet<string>
			{
				typeof(Block).FullName,
				typeof(BlockInterface).FullName,
				typeof(Unit).FullName,
				typeof(QuantityKind).FullName,
				typeof(BlockValueType).FullName,
				typeof(FlowSpecification).FullName,
				typeof(Signal).FullName,
				//Requirements
				"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
				"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
				//Diagram
				typeof(BlockDiagram).FullName,
				"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
				"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
				"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
				typeof(InternalBlockDiagram).FullName,
				"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
				"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
				"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
			};

		protected override void AddNodeToDiagram(RiaSession session, object contextEntity, BlockDiagram contextDiagram, IFormNodeView nodeData)
		{
			// The hook runs before anything is created, so an exception thrown from it would leave
			// no node behind.
			ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);
			// Create the Node
			EntityId newNodeEntityId = RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);
			if (newNodeEntityId == null)
			{
				session.AddServerMessage(MessageType.Error, "AddNodeWithFormToBlockDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
			}

			// The lane reference needs the node entity rather than its id, so the new node is read
			// back, and a null result aborts before any lane link is made.
			var nodeParentEntity = EntityService.QueryEntity<IAbstractDiagramNode>(session, newNodeEntityId);
			if (nodeParentEntity == null)
			{
				session.AddServerMessage(MessageType.Error, "AddNodeWithFormToBlockDiagramExtension.AddNodeToDiagram(): newNodeEntityId could not be queried");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_Node_DoesNotExist");
			}

			// The returned reference is not used here; a null return only means no lane was
			// involved.
			CreateDiagramLaneNodeReference(session, nodeParentEntity, nodeData);
		}

		private void ExecuteCustomValidation(RiaSession session, BlockDiagram blockDiagram, object contextEntity, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private BlockDiagramLaneNodeReference CreateDiagramLaneNodeReference(RiaSession session, IAbstractDiagramNode insertedNode, IFormNodeView nodeData)
		{
			// Without a container id the node stays directly on the diagram and nothing further is
			// saved.
			if (nodeData.ContainerEntityId == null)
			{
				//Node is not placed on BlockDiagramLane
				return null;
			}

			BlockDiagramLane blockDiagramLane = EntityService.QueryEntity<BlockDiagramLane>(session, nodeData.ContainerEntityId);
			// By this point the node itself has already been created, so a missing lane aborts
			// after that step.
			if (blockDiagramLane == null)
			{
				session.AddServerMessage(MessageType.Error, "AddNodeWithFormToBlockDiagramExtension.CreateDiagramLaneNodeReference(): diagramLane could not be queried");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_Region_DoesNotExist");
			}

			BlockDiagramLaneNodeReference laneNodeReference = new BlockDiagramLaneNodeReference(session);
			laneNodeReference.Instance.Name = string.Empty;
			// The reference takes the global stereotype registered for its own type, points
			// through its Instance at the inserted node, then at the lane, and one save stores the
			// link.
			laneNodeReference.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockDiagramLaneNodeReference));
			laneNodeReference.Instance.AbstractDiagramNode = insertedNode;
			laneNodeReference.BlockDiagramLane = blockDiagramLane;
			session.Save(laneNodeReference);

			return laneNodeReference;
		}

		/// <summary>
		/// Checks whether the semantic entity type may be placed on a block diagram.
		/// </summary>
		/// <param name="semanticEntityTypeFullName">The semantic entity type full name.</param>
		/// <returns>
		/// A bool.
		/// </returns>
		protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
		{
			return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
		}
	}
}
