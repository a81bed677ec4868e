/*
 * Creates a StakeholderNode that places an existing Stakeholder on a diagram. Unlike the other
 * node creators in this namespace, it accepts two diagram types: GoalDiagram, named via typeof,
 * and a requirements diagram, named by a literal string. CreateNode runs the custom validation
 * step, lets InitNode assemble the node, saves it and returns the node's entity id. InitNode
 * requires the global "StakeholderNode" stereotype, copies coordinates, z-order and size from the
 * form data, and attaches the instance to the diagram.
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
    public class CreateStakeholderNodeWithFormExtension : CreateNodeExtensionBase<Stakeholder>, ICreateNodeExtension
    {
        /// <summary>
        /// Contains names of diagram types in which this node may be created
        /// </summary>
        private static HashSet<string> ValidDiagramTypes = new HashSet<string>()
        {
            typeof(GoalDiagram).FullName,
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
        };

        protected override RiaFramework.RiaViewData.EntityId CreateNode(RiaSession session, Stakeholder semanticEntity, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {
            // A specific call out avoids code generation for diagrams with data-dependent code.
            ExecuteCustomValidation(session, semanticEntity, diagramInstance, nodeData);
            // The node is built entirely in memory first; nothing is persisted until SaveOrUpdate
            // on the next line.
            IDomainEntityWrapper newNode = this.InitNode(session, diagramInstance, semanticEntity, nodeData);
            session.SaveOrUpdate(newNode);
            // The id returned is that of the new StakeholderNode, not of the Stakeholder it refers
            // to.
            return newNode.GetEntityId(session);
        }

        private void ExecuteCustomValidation(RiaSession session, Stakeholder stakeholder, EntityComponent.Entities.IAbstractDiagram diagramInstance, IFormNodeView nodeData)
        {

        }

        private StakeholderNode InitNode(RiaSession session, EntityComponent.Entities.IAbstractDiagram diagramInstance, Stakeholder semanticEntity, IFormNodeView nodeData)
        {
            // The stereotype is resolved by name each time the method runs, so every node created
            // here gets the same stereotype object the session returns for "StakeholderNode".
            EntityComponent.Entities.IStereoType nodeStereoType = ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByName(session, "StakeholderNode");

            // Reporting to the session before throwing means the client sees which stereotype was
            // missing, while the exception message is only the generic code.
            if (nodeStereoType == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "CreateStakeholderNodeWithFormExtension.InitNode(): StakeholderNode stereotype could not be found");
                throw new Exception("Diagram_CreateNodeWithForm_Message_NodeStereoType_DoesNotExist");
            }

            // The nested Instance initializer assigns to members of the instance object the node
            // already holds; it does not create one. For example, a form drop at X=300, Y=150 with
            // Width=160, Height=60 yields an instance with exactly those values.
            StakeholderNode newNode = new StakeholderNode(session)
            {
                Name = string.Empty,
                Stakeholder = semanticEntity,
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

            // Parent has to point at the diagram instance passed in, so the node belongs to the
            // diagram it was created on.
            newNode.Instance.Parent = diagramInstance;
            return newNode;
        }

        protected override bool IsDiagramTypeValid(string diagramTypeFullName)
        {
            // Either listed name passes; any other name, or a name differing only in letter case,
            // is rejected.
            return ValidDiagramTypes.Contains(diagramTypeFullName);
        }
    }
}
