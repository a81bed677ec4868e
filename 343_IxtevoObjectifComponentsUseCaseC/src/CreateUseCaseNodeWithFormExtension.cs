using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Creates an use case node within a use case diagram based on the given form.
	/// </summary>
	public class CreateUseCaseNodeWithFormExtension : CreateNodeExtensionBase<IUseCase>, ICreateNodeExtension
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
		protected override EntityId CreateNode(RiaSession session, IUseCase semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// Validation runs first so that a failure leaves nothing saved.
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			UseCaseNode newNodeInstance = InitNode(session, diagramInstance, semanticEntity, nodeData);
			// The node is saved before its entity id is read.
			session.SaveOrUpdate(newNodeInstance);
			return newNodeInstance.GetEntityId(session);
		}

		/// <summary>
		/// Executes a custom validation.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="iUseCase">New node's semantic entity.</param>
		/// <param name="diagramInstance">Diagram instance to add the new node to.</param>
		/// <param name="nodeData">New node's form.</param>
		private void ExecuteCustomValidation(RiaSession session, IUseCase iUseCase, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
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
		private UseCaseNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, IUseCase semanticEntity, IFormNodeView nodeData)
		{
			// Requires the global "UseCaseNode" stereotype; without it no node is created.
			IStereoType useCaseStereoTypeNode = session.GetGlobalStereoTypeByName("UseCaseNode");
			if (useCaseStereoTypeNode == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateUseCaseNodeWithFormExtension.InitNode(): UseCaseNode stereotype could not be found");
				// Resource key for the client, shared with the other node extensions.
				throw new Exception(@"Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// The name stays empty while the use case link is set; geometry is copied from the
			// form into the existing Instance.
			UseCaseNode returnValue = new UseCaseNode(session)
			{
				Name = string.Empty,
				UseCase = semanticEntity,
				StereoType = useCaseStereoTypeNode,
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
			// Use cases are allowed on use case diagrams only.
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
