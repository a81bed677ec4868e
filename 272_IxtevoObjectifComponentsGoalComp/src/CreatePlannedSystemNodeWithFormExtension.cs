/*
 * Creates a PlannedSystemNode that places an existing PlannedSystem on a diagram, allowed only
 * when the diagram type's full name is in a static set that holds SystemContextDiagram alone.
 * CreateNode runs the custom validation step, builds the node with InitNode, saves it with
 * session.SaveOrUpdate and returns the node's own entity id. InitNode fetches the global
 * "PlannedSystemNode" stereotype and fails with an exception if it is absent. Otherwise it copies
 * the form's geometry onto the node instance and makes the diagram that instance's parent.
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
    public class CreatePlannedSystemNodeWithFormExtension : CreateNodeExtensionBase<PlannedSystem>, ICreateNodeExtension
    {
        /// <summary>
        /// Contains names of diagram types in which this node may be created
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>()
        {
            typeof(SystemContextDiagram).FullName,
        };

        protected override RiaFramework.RiaViewData.EntityId CreateNode(RiaSession session, PlannedSystem semanticEntity, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            // A specific call out avoids code generation for diagrams with data-dependent code.
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
            // Order matters here: the node must be fully built and parented before it is saved,
            // and its id is read only after the save call.
            IDomainEntityWrapper newNode = this.InitNode(session, diagramInstance, semanticEntity, nodeData);
            session.SaveOrUpdate(newNode);
            return newNode.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, PlannedSystem plannedSystem, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {

        }

        private PlannedSystemNode InitNode(RiaSession session, EntityComponent.Entities.IAbstractDiagram diagramInstance, PlannedSystem semanticEntity, IFormNodeView nodeData)
        {
            // The name passed here must match the stereotype name in the global stereotype store;
            // if it does not, the null branch below is taken.
            EntityComponent.Entities.IStereoType nodeStereoType = ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByName(session, "PlannedSystemNode");

            // A failure here happens before SaveOrUpdate, so the session receives only the error
            // message and no node.
            if (nodeStereoType == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "CreatePlannedSystemNodeWithFormExtension.InitNode(): PlannedSystemNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }

            // The name starts empty, and the PlannedSystem is only referenced, not changed. The
            // Instance block copies the five geometry values from nodeData onto the existing
            // instance; e.g. ZIndex 3 in the form data gives the node ZIndex 3.
            PlannedSystemNode newNode = new PlannedSystemNode(session)
            {
                Name = string.Empty,
                PlannedSystem = semanticEntity,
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

            // Ties the new node's instance to the target diagram; without this the saved node
            // would have no diagram parent.
            newNode.Instance.Parent = diagramInstance;
            return newNode;
        }

        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            // An exact, case-sensitive lookup; a null or unlisted diagram type name gives false.
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
    }
}
