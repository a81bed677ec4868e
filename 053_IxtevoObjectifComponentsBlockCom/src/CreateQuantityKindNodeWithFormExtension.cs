/*
 * Creates and saves a QuantityKindNode so an existing QuantityKind appears on a block diagram.
 * CreateNode passes through an empty validation hook, has InitNode build the node, saves it with
 * SaveOrUpdate and returns the entity id read after saving. InitNode requires the global
 * "QuantityKindNode" stereotype. It fills the node's Instance with X, Y, ZIndex, Width and Height
 * from the form before attaching it to the diagram. Only block diagrams pass IsDiagramTypeValid.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	public class CreateQuantityKindNodeWithFormExtension : CreateNodeExtensionBase<QuantityKind>, ICreateNodeExtension
	{
		/// <summary>
		/// Matching is by exact full type name, so a diagram type derived from BlockDiagram would
		/// not pass unless it were listed.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string> { typeof(BlockDiagram).FullName };

		protected override EntityId CreateNode(RiaSession session, QuantityKind semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			QuantityKindNode quantityKindNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(quantityKindNode);
			return quantityKindNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, QuantityKind quantityKind, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private QuantityKindNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, QuantityKind semanticEntity, IFormNodeView nodeData)
		{
			IStereoType quantityKindNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "QuantityKindNode");
			// If the stereotype lookup returns null, an error is recorded on the session and an
			// exception is thrown before the node exists.
			if (quantityKindNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateQuantityKindNodeWithFormExtension.InitNode(): QuantityKindNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			QuantityKindNode quantityKindNode = new QuantityKindNode(session)
			{
				Name = string.Empty,
				QuantityKind = semanticEntity,
				StereoType = quantityKindNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			// The parent is the diagram handed in by the caller, not one taken from the form data.
			quantityKindNode.Instance.Parent = diagramInstance;
			return quantityKindNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
