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
	/// Creates a Persona scenario node within a use case diagram based on the given form.
	/// </summary>
	public class CreatePersonaScenarioNodeWithFormExtension : CreateNodeExtensionBase<PersonaScenario>, ICreateNodeExtension
	{
		/// <summary>
		/// All diagram types that are valid for this extension.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string>
		{
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
		};

		/// <summary>
		/// Creates a new node.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="semanticEntity">Node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		/// <returns>The new node's entity id.</returns>
		protected override EntityId CreateNode(RiaSession session, PersonaScenario semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// Validation runs first so that a failure leaves nothing saved.
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			PersonaScenarioNode newNodeInstance = InitNode(session, diagramInstance, semanticEntity, nodeData);
			// The node is saved before its entity id is read.
			session.SaveOrUpdate(newNodeInstance);
			return newNodeInstance.GetEntityId(session);
		}

		/// <summary>
		/// Executes a custom validation.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="personaScenario">New node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		private void ExecuteCustomValidation(RiaSession session, PersonaScenario personaScenario, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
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
		private PersonaScenarioNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, PersonaScenario semanticEntity, IFormNodeView nodeData)
		{
			// Requires the global "PersonaScenarioNode" stereotype; without it creation stops
			// here.
			IStereoType personaScenarioStereoTypeNode = session.GetGlobalStereoTypeByName("PersonaScenarioNode");
			if (personaScenarioStereoTypeNode == null)
			{
				session.AddServerMessage(MessageType.Error, "CreatePersonaScenarioNodeWithFormExtension.InitNode(): PersonaScenarioNode stereotype could not be found");
				// Resource key for the client, shared with the other node extensions.
				throw new Exception(@"Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// The name stays empty while the scenario link carries the meaning; geometry is copied
			// from the form into the existing Instance.
			PersonaScenarioNode returnValue = new PersonaScenarioNode(session)
			{
				Name = string.Empty,
				PersonaScenario = semanticEntity,
				StereoType = personaScenarioStereoTypeNode,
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
			// Persona scenarios are allowed on use case diagrams only.
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
