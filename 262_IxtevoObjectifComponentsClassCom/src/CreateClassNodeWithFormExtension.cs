/*
 * Creates and persists a class node that places an existing class on a class diagram. CreateNode
 * validates, builds the node in InitNode, saves it through the session and returns its entity id,
 * while IsDiagramTypeValid limits the target to class diagrams. When the global ClassNode
 * stereotype is missing, InitNode adds a session error message and throws, so no node is saved in
 * that case.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices
{
    public class CreateClassNodeWithFormExtension : CreateNodeExtensionBase<IClass>, ICreateNodeExtension
    {

        /// <summary>
        /// The only accepted diagram type, matched by an exact, case-sensitive full name.
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>
        {
            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"
        };

        protected override EntityId CreateNode(RiaSession session, IClass semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);

            ClassNode node = InitNode(session, diagramInstance, semanticEntity, nodeData);
            session.SaveOrUpdate(node);

            // The id is read after SaveOrUpdate, once the node has been handed to the session.
            return node.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, IClass iClass, IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
        }

        private ClassNode InitNode(RiaSession session, IAbstractDiagram diagramInstance, IClass semanticEntity, IFormNodeView nodeData)
        {
            IStereoType stereotype = session.GetGlobalStereoTypeByName("ClassNode");
            if (stereotype == null)
            {
                session.AddServerMessage(MessageType.Error, "CreateClassNodeWithFormExtension.InitNode(): ClassNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }


            // Instance = { ... } has no new, so it sets position, stacking order and size on the
            // Instance object the ClassNode constructor already made instead of replacing it. The
            // name starts empty.
            ClassNode node = new ClassNode(session)
            {
                Name = string.Empty,
                Class = semanticEntity,
                StereoType = stereotype,
                Instance =
                {
                    X = nodeData.X,
                    Y = nodeData.Y,
                    ZIndex = nodeData.ZIndex,
                    Width = nodeData.Width,
                    Height = nodeData.Height
                }
            };
            // Links the node instance to the diagram it is placed on.
            node.Instance.Parent = diagramInstance;
            return node;
        }


        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
    }

    
}
