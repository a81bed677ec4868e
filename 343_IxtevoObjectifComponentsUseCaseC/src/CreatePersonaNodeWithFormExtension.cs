using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Creates an Persona node within a use case or Requirement diagram based on the given form.
	/// </summary>
	public class CreatePersonaNodeWithFormExtension : CreateNodeExtensionBase<Persona>, ICreateNodeExtension
	{
		/// <summary>
		/// All diagram types that are valid for this extension.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string>
		{
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
			"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
		};

		/// <summary>
		/// Creates a new node.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="semanticEntity">Node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		/// <returns>The new node's entity id.</returns>
		protected override EntityId CreateNode(RiaSession session, Persona semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// Validation precedes initialisation and saving so that a failure persists nothing.
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			PersonaNode newNodeInstance = InitNode(session, diagramInstance, semanticEntity, nodeData);
			// The node is saved before its entity id is requested.
			session.SaveOrUpdate(newNodeInstance);
			return newNodeInstance.GetEntityId(session);
		}

		/// <summary>
		/// Executes a custom validation.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="persona">New node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		private void ExecuteCustomValidation(RiaSession session, Persona persona, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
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
		private PersonaNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, Persona semanticEntity, IFormNodeView nodeData)
		{
			// Requires the global "PersonaNode" stereotype; without it no node is created.
			IStereoType personaStereoTypeNode = session.GetGlobalStereoTypeByName("PersonaNode");
			if (personaStereoTypeNode == null)
			{
				session.AddServerMessage(MessageType.Error, "CreatePersonaNodeWithFormExtension.InitNode(): PersonaNode stereotype could not be found");
				// Resource key for the client message, shared with the other node extensions.
				throw new Exception(@"Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// The name stays empty while the link to the persona is set; geometry is copied from
			// the form into the existing Instance.
			PersonaNode returnValue = new PersonaNode(session)
			{
				Name = string.Empty,
				Persona = semanticEntity,
				StereoType = personaStereoTypeNode,
				Instance =
				{
					X = nodeData.X,
					Y = nodeData.Y,
					ZIndex = nodeData.ZIndex,
					Width = nodeData.Width,
					Height = nodeData.Height
				}
			};
			// Attaches the node instance to the target diagram.
			returnValue.Instance.Parent = diagramInstance;
			return returnValue;
		}

		/// <summary>
		/// Checks, if the given diagram type is valid for that extension.
		/// </summary>
		/// <param name="diagramTypeFullName">The diagram type full name.</param>
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			// Personas are allowed on use case and requirements diagrams only, by exact full type
			// name.
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
