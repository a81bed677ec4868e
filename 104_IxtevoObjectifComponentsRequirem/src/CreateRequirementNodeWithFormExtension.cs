/*
 * Builds the RequirementNode that shows a Requirement on a diagram. It is limited to the six
 * diagram types in ValidDiagramTypes. CreateNode calls InitNode, saves the result and returns its
 * EntityId. InitNode fetches the "RequirementNode" stereotype by name, failing with a logged error
 * if it is absent. It then copies position, z-order and size from the form data and parents the
 * node to the target diagram.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class CreateRequirementNodeWithFormExtension : CreateNodeExtensionBase<Requirement>, ICreateNodeExtension
    {
        /// <summary>
        /// Exact full type names of the diagrams a requirement may be placed on. For example, a
        /// requirement dropped onto an ActivityDiagram makes IsDiagramTypeValid return false.
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>
        {
            typeof(RequirementsDiagram).FullName,
            typeof(ClassDiagram).FullName,
            typeof(BlockDiagram).FullName,
            typeof(InternalBlockDiagram).FullName,
            typeof(UseCaseDiagram).FullName,
            typeof(GoalDiagram).FullName,
        }; 

        /// <summary>
        /// Returns the id of the saved node, which is read only after SaveOrUpdate has run on it.
        /// </summary>
        protected override EntityId CreateNode(RiaSession session, Requirement semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
            
            var newRequirementNode = InitNode(session, diagramInstance, semanticEntity, nodeData);
            // The node is saved before its id is read, so the returned id refers to a node this
            // session knows about.
            session.SaveOrUpdate(newRequirementNode);

            return newRequirementNode.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, Requirement requirement, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
        }

        private RequirementNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, Requirement semanticEntity, IFormNodeView nodeData)
        {
            // Looked up by name rather than by type, so a missing or renamed global stereotype
            // stops node creation.
            var requirementNodeStereoType = session.GetGlobalStereoTypeByName("RequirementNode");
            if (requirementNodeStereoType == null)
            {
                session.AddServerMessage(MessageType.Error, "CreateRequirementNodeWithFormExtension.InitNode(): RequirementNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }

            // The nested Instance initializer sets X, Y, ZIndex, Width and Height on the existing
            // Instance object rather than assigning a new one. Despite its variable name, the
            // object built here is a RequirementNode.
            var internalBlockDiagramNode = new RequirementNode(session)
            {
                Name = string.Empty,
                Requirement = semanticEntity,
                StereoType = requirementNodeStereoType,
                Instance =
                {
                    X = nodeData.X,
                    Y = nodeData.Y,
                    ZIndex = nodeData.ZIndex,
                    Width = nodeData.Width,
                    Height = nodeData.Height,
                }
            };

            // Parent is set after the initializer, tying the node's instance to the diagram it was
            // dropped on.
            internalBlockDiagramNode.Instance.Parent = diagramInstance;
            return internalBlockDiagramNode;
        }
        
        protected override bool IsDiagramTypeValid(string diagramTypeFullName) => ValidDiagramTypes.Contains(diagramTypeFullName);
    }
}
