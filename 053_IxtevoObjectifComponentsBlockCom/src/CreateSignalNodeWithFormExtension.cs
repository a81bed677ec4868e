/*
 * Builds the diagram node that shows an existing Signal on a block diagram and saves it.
 * CreateNode runs an empty validation hook, has InitNode make the SignalNode, persists it with
 * SaveOrUpdate and returns the entity id read afterwards. InitNode fetches the global stereotype
 * named "SignalNode", copies position, size and z-order from the form data and parents the node to
 * the given diagram. IsDiagramTypeValid accepts block diagrams only.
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
	public class CreateSignalNodeWithFormExtension : CreateNodeExtensionBase<Signal>, ICreateNodeExtension
	{
		private static HashSet<string> ValidDiagramTypes = new HashSet<string> { typeof(BlockDiagram).FullName };

		protected override EntityId CreateNode(RiaSession session, Signal semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			SignalNode signalNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(signalNode);
			// The id is taken after SaveOrUpdate, once the node has been persisted.
			return signalNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, Signal signal, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private SignalNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, Signal semanticEntity, IFormNodeView nodeData)
		{
			IStereoType signalNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "SignalNode");
			// No stereotype under this name means no node: an error goes to the session, then an
			// exception stops creation.
			if (signalNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateSignalNodeWithFormExtension.InitNode(): SignalNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			SignalNode signalNode = new SignalNode(session)
			{
				Name = string.Empty,
				Signal = semanticEntity,
				StereoType = signalNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			// Form values were copied as given, with no clamping or checking of position or size.
			signalNode.Instance.Parent = diagramInstance;
			return signalNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
