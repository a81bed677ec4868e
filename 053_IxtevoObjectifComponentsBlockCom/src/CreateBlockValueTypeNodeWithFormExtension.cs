/*
 * Creates the diagram node for a BlockValueType, placing it only on block diagrams. CreateNode
 * calls an empty validation hook, asks InitNode for an unsaved BlockValueTypeNode, saves it and
 * hands back its entity id. InitNode finds the global stereotype named "BlockValueTypeNode" and
 * links the node to the value type through its ValueType property. It also copies layout values
 * from the form and sets the given diagram as the node's parent.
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
	public class CreateBlockValueTypeNodeWithFormExtension : CreateNodeExtensionBase<BlockValueType>, ICreateNodeExtension
	{
		private static HashSet<string> ValidDiagramTypes = new HashSet<string> { typeof(BlockDiagram).FullName };

		protected override EntityId CreateNode(RiaSession session, BlockValueType semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// The hook has no body, so any check added there would run before the node is built or
			// saved.
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			BlockValueTypeNode blockValueTypeNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(blockValueTypeNode);
			return blockValueTypeNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, BlockValueType blockValueType, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private BlockValueTypeNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, BlockValueType semanticEntity, IFormNodeView nodeData)
		{
			IStereoType blockValueTypeNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "BlockValueTypeNode");
			// A missing stereotype is reported to the session and then thrown as an exception;
			// nothing has been saved at this point.
			if (blockValueTypeNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateBlockValueTypeNodeWithFormExtension.InitNode(): BlockValueTypeNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			BlockValueTypeNode blockValueTypeNode = new BlockValueTypeNode(session)
			{
				Name = string.Empty,
				ValueType = semanticEntity,
				StereoType = blockValueTypeNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			// The nested Instance initializer needs the constructor to have created Instance
			// already, since it assigns into that object rather than replacing it.
			blockValueTypeNode.Instance.Parent = diagramInstance;
			return blockValueTypeNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
