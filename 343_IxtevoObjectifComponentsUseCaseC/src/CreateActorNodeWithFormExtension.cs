using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Creates an Actor node within a use case diagram based on the given form.
	/// </summary>
	public class CreateActorNodeWithFormExtension : CreateNodeExtensionBase<IActor>, ICreateNodeExtension
	{
		/// <summary>
		/// All diagram types that are valid for this extension.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string>
		{
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
		};

		/// <summary>
		/// Creates a new node.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="semanticEntity">Node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		/// <returns>The new node's entity id.</returns>
		protected override EntityId CreateNode(RiaSession session, IActor semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// Validation precedes initialisation and saving so that nothing is persisted when it
			// fails.
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			ActorNode newNodeInstance = InitNode(session, diagramInstance, semanticEntity, nodeData);
			// The node must be saved before its entity id is requested.
			session.SaveOrUpdate(newNodeInstance);
			return newNodeInstance.GetEntityId(session);
		}

		/// <summary>
		/// Executes a custom validation.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="iActor">New node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		private void ExecuteCustomValidation(RiaSession session, IActor iActor, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
		}

		/// <summary>
		/// Initializes a node.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="semanticEntity">Node's semantic entity.</param>
		/// <param name="nodeData">New node's form.</param>
		/// <returns>The new initialized node.</returns>
		private ActorNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, IActor semanticEntity, IFormNodeView nodeData)
		{
			// The node stereotype is looked up by its global name; a missing stereotype aborts
			// creation before any node exists.
			IStereoType actorStereoTypeNode = session.GetGlobalStereoTypeByName("ActorNode");
			if (actorStereoTypeNode == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateActorNodeWithFormExtension.InitNode(): ActorNode stereotype could not be found");
				// The exception message is a resource key shown to the client, not free text.
				throw new Exception(@"Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// The name stays empty; the node presumably takes its label from the linked actor.
			// Geometry is copied from the form into the existing Instance object, not into a new
			// one.
			ActorNode returnValue = new ActorNode(session)
			{
				Name = string.Empty,
				Actor = semanticEntity,
				StereoType = actorStereoTypeNode,
				Instance =
				{
					X = nodeData.X,
					Y = nodeData.Y,
					ZIndex = nodeData.ZIndex,
					Width = nodeData.Width,
					Height = nodeData.Height
				}
			};
			// Set after the initializer so that the node instance is attached to the target
			// diagram.
			returnValue.Instance.Parent = diagramInstance;
			return returnValue;
		}

		/// <summary>
		/// Checks, if the given diagram type is valid for that extension.
		/// </summary>
		/// <param name="diagramTypeFullName">The diagram type full name.</param>
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			// Actors may go on use case and system context diagrams only, matched by exact full
			// name.
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
