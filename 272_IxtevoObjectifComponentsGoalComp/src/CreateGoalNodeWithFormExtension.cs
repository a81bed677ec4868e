/*
 * Creates a GoalNode that shows an existing Goal on a diagram, but only in diagram types named in
 * a static set, here GoalDiagram alone. CreateNode runs the custom validation step, has InitNode
 * build the node, saves it through the session and returns the new node's entity id. InitNode
 * resolves the global "GoalNode" stereotype, copies position, z-order and size from the form data
 * into the node's Instance, and parents that instance to the diagram. A missing stereotype ends
 * the call with an exception before anything is saved.
 */
using System;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    public class CreateGoalNodeWithFormExtension : CreateNodeExtensionBase<Goal>, ICreateNodeExtension
    {
        /// <summary>
        /// Contains names of diagram types in which this node may be created
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>()
        {
            typeof(GoalDiagram).FullName,
        };

        protected override RiaFramework.RiaViewData.EntityId CreateNode(RiaSession session, Goal semanticEntity, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            // A specific call out avoids code generation for diagrams with data-dependent code.
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
            // The returned id belongs to the new GoalNode, not to the Goal passed in; the Goal is
            // only referenced by the node.
            IDomainEntityWrapper newNode = this.InitNode(session, diagramInstance, semanticEntity, nodeData);
            session.SaveOrUpdate(newNode);
            return newNode.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, Goal goal, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {

        }

        private GoalNode InitNode(RiaSession session, EntityComponent.Entities.IAbstractDiagram diagramInstance, Goal semanticEntity, IFormNodeView nodeData)
        {
            // The stereotype is looked up by its fixed name on every call.
            EntityComponent.Entities.IStereoType nodeStereoType = ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByName(session, "GoalNode");

            // Because this check runs before SaveOrUpdate, a missing stereotype leaves nothing
            // persisted. The session message carries the readable text, while the exception
            // carries only the short code.
            if (nodeStereoType == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "CreateGoalNodeWithFormExtension.InitNode(): GoalNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }

            // Instance = { ... } is a nested object initializer: it sets properties on the
            // Instance object that already exists after construction rather than assigning a new
            // one, so that object must be non-null. For example, form data X=120, Y=40, Width=200,
            // Height=80 is copied unchanged onto the instance.
            GoalNode newNode = new GoalNode(session)
            {
                Name = string.Empty,
                Goal = semanticEntity,
                StereoType = nodeStereoType,
                Instance =
                  {
                    X = nodeData.X,
                    Y = nodeData.Y,
                    ZIndex = nodeData.ZIndex,
                    Width = nodeData.Width,
                    Height = nodeData.Height
                  }
            };

            // Parent is set after the initializer, linking the node's instance to the diagram it
            // is placed on.
            newNode.Instance.Parent = diagramInstance;
            return newNode;
        }

        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            // Only an exact full-name match passes, so any other diagram type, including a
            // subclass of GoalDiagram, is rejected by name.
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
    }
}
