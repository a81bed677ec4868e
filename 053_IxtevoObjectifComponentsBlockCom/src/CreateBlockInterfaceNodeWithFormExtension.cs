/*
 * Creates and saves a BlockInterfaceNode that shows an existing BlockInterface on a block diagram
 * or internal block diagram. CreateNode calls an empty validation hook, lets InitNode build the
 * unsaved node, saves it and returns its entity id. InitNode resolves the global
 * "BlockInterfaceNode" stereotype by name. It copies position, size and z-order from the form data
 * and parents the node to the given diagram. IsDiagramTypeValid gates the target diagram by exact
 * full type name.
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
	public class CreateBlockInterfaceNodeWithFormExtension : CreateNodeExtensionBase<BlockInterface>, ICreateNodeExtension
	{
		/// <summary>
		/// Unlike the other node-creating extensions shown, this one accepts internal block
		/// diagrams as well as block diagrams.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string>()
			{
				typeof(BlockDiagram).FullName,
				typeof(InternalBlockDiagram).FullName,
			};

		protected override EntityId CreateNode(RiaSession session, BlockInterface semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			BlockInterfaceNode blockInterfaceNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(blockInterfaceNode);
			// The entity id is read only after SaveOrUpdate has persisted the node.
			return blockInterfaceNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, BlockInterface blockInterface, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private BlockInterfaceNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, BlockInterface semanticEntity, IFormNodeView nodeData)
		{
			IStereoType blockInterfaceNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "BlockInterfaceNode");
			// If no stereotype is registered under this name, creation stops before anything is
			// saved: an error message goes on the session, then an exception is thrown.
			if (blockInterfaceNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateBlockInterfaceNodeWithFormExtension.InitNode(): BlockInterfaceNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			BlockInterfaceNode blockInterfaceNode = new BlockInterfaceNode(session)
			{
				Name = string.Empty,
				BlockInterface = semanticEntity,
				StereoType = blockInterfaceNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			// This is set after the initializer and attaches the node to the diagram that
			// CreateNode passed in.
			blockInterfaceNode.Instance.Parent = diagramInstance;
			return blockInterfaceNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
