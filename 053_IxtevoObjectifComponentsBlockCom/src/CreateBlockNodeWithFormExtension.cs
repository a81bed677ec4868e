/*
 * Turns form data into a saved BlockNode that shows an existing Block on a block diagram.
 * CreateNode runs a validation hook that does nothing, builds the node in InitNode, saves it with
 * SaveOrUpdate and returns the entity id read afterwards. InitNode needs the global "BlockNode"
 * stereotype and fails without it. The node's Instance receives X, Y, ZIndex, Width and Height
 * from the form, then its parent diagram.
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
	public class CreateBlockNodeWithFormExtension : CreateNodeExtensionBase<Block>, ICreateNodeExtension
	{
		/// <summary>
		/// Only plain block diagrams pass IsDiagramTypeValid; internal block diagrams are rejected
		/// here.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string> { typeof(BlockDiagram).FullName };

		protected override EntityId CreateNode(RiaSession session, Block semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			BlockNode blockNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(blockNode);
			return blockNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, Block block, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private BlockNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, Block semanticEntity, IFormNodeView nodeData)
		{
			IStereoType blockNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "BlockNode");
			// Without the stereotype, an error is added to the session and an exception is thrown,
			// so no node is built or saved.
			if (blockNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateBlockNodeWithFormExtension.InitNode(): BlockNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			BlockNode blockNode = new BlockNode(session)
			{
				Name = string.Empty,
				Block = semanticEntity,
				StereoType = blockNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			// Parent is set on the same Instance object the nested initializer filled in, because
			// that initializer assigns into the existing Instance rather than replacing it.
			blockNode.Instance.Parent = diagramInstance;
			return blockNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
