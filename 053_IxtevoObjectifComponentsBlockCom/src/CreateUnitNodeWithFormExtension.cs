/*
 * Creates a UnitNode showing an existing Unit on a block diagram. CreateNode runs a validation
 * hook with no body, lets InitNode build the node, saves it and returns its entity id. InitNode
 * resolves the global "UnitNode" stereotype by name and throws if it is missing. It copies X, Y,
 * ZIndex, Width and Height from the form into the node's Instance and sets the target diagram as
 * parent. IsDiagramTypeValid admits only block diagrams.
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
	public class CreateUnitNodeWithFormExtension : CreateNodeExtensionBase<Unit>, ICreateNodeExtension
	{
		/// <summary>
		/// The set has a single entry, so internal block diagrams and every other diagram type are
		/// refused.
		/// </summary>
		private static HashSet<string> ValidDiagramTypes = new HashSet<string> { typeof(BlockDiagram).FullName };

		protected override EntityId CreateNode(RiaSession session, Unit semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
			// InitNode returns an unsaved node; if it throws, CreateNode never reaches the save.
			UnitNode unitNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
			session.SaveOrUpdate(unitNode);
			return unitNode.GetEntityId(session);
		}

		private void ExecuteCustomValidation(RiaSession session, Unit unit, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
		{
			// NO-OP
		}

		private UnitNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, Unit semanticEntity, IFormNodeView nodeData)
		{
			IStereoType unitNodeStereotype = SessionExtension.GetGlobalStereoTypeByName(session, "UnitNode");
			// Stopping here leaves nothing saved, since SaveOrUpdate in CreateNode runs only after
			// InitNode returns.
			if (unitNodeStereotype == null)
			{
				session.AddServerMessage(MessageType.Error, "CreateUnitNodeWithFormExtension.InitNode(): UnitNode stereotype could not be found");
				throw new System.Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
			}

			// Create the node
			UnitNode unitNode = new UnitNode(session)
			{
				Name = string.Empty,
				Unit = semanticEntity,
				StereoType = unitNodeStereotype,
				Instance =
					{
						X = nodeData.X,
						Y = nodeData.Y,
						ZIndex = nodeData.ZIndex,
						Width = nodeData.Width,
						Height = nodeData.Height
					}
			};
			unitNode.Instance.Parent = diagramInstance;
			return unitNode;
		}
		protected override bool IsDiagramTypeValid(string diagramTypeFullName)
		{
			return ValidDiagramTypes.Contains(diagramTypeFullName);
		}
	}
}
