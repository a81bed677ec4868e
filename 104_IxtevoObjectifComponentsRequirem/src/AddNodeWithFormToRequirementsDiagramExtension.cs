/*
 * Adds a node to a requirements diagram from form input. It passes creation to
 * RiaDiagramService.ExecuteCreateNode and then re-reads the new node by the id it returns. If the
 * form named a container, it links that node to a RequirementsDiagramLane through a saved
 * RequirementsDiagramLaneNodeReference. Which semantic entity types may be placed is decided by an
 * exact full-type-name lookup. Each failure writes an error server message to the session and then
 * throws, so the caller gets both a logged detail and an exception.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class AddNodeWithFormToRequirementsDiagramExtension : AddNodeToDiagramExtensionBase<RequirementsDiagram>
    {
        /// <summary>
        /// Static set shared by all instances, compared by exact, case-sensitive full type name. A
        /// type missing from this list is rejected by IsSemanticEntityTypeValid even if it derives
        /// from a listed type.
        /// </summary>
        private static HashSet<string> ValidSemanticTypes = new HashSet<string>
        {
            typeof(Requirement).FullName,
            typeof(PackageDiagram).FullName,
            typeof(ClassDiagram).FullName,
            typeof(UseCaseDiagram).FullName,
            typeof(Persona).FullName,
            typeof(Stakeholder).FullName,
            typeof(BlockDiagram).FullName,
            typeof(InternalBlockDiagram).FullName,
            typeof(TestCase).FullName,
            typeof(RequirementsDiagram).FullName,
            typeof(GoalDiagram).FullName,
            typeof(ActivityDiagram).FullName,
            typeof(SystemContextDiagram).FullName,
        };

        /// <summary>
        /// The steps run in a fixed order: create, re-query, then link to a lane. The lane
        /// reference needs the queried node object, so it cannot be built before the query
        /// succeeds.
        /// </summary>
        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, RequirementsDiagram contextDiagram, IFormNodeView nodeData)
        {
            ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);

            // A null id means no node entity was produced, and nothing after this point can run
            // without one.
            var newNodeEntityId = RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);

            if (newNodeEntityId == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "AddNodeWithFormToRequirementsDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
            }

            // The node is read back as IAbstractDiagramNode because that is the type the lane
            // reference stores. A null here means the returned id does not resolve to a node in
            // this session.
            var insertedNode = EntityService.QueryEntity<IAbstractDiagramNode>(session, newNodeEntityId);
            if (insertedNode == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "AddNodeWithFormToRequirementsDiagramExtension.AddNodeToDiagram(): newNodeEntityId could not be queried");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_DoesNotExist");
            }
            
            // The returned reference is not used here, and it is null when the form gave no
            // container.
            CreateDiagramLaneNodeReference(session, insertedNode, nodeData);
        }

        private void ExecuteCustomValidation(RiaSession session, RequirementsDiagram requirementsDiagram, object contextEntity, IFormNodeView nodeData)
        {
        }
        /// <summary>
        /// With no ContainerEntityId the node sits directly on the diagram and null is returned. A
        /// given id must resolve to a RequirementsDiagramLane, otherwise this throws after logging.
        /// </summary>
        private RequirementsDiagramLaneNodeReference CreateDiagramLaneNodeReference(RiaSession session, IAbstractDiagramNode insertedNode, IFormNodeView nodeData)
        {
            if (nodeData.ContainerEntityId == null)
            {
                return null;
            }

            var diagramLane = EntityService.QueryEntity<RequirementsDiagramLane>(session, nodeData.ContainerEntityId);
            if (diagramLane == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "AddNodeWithFormToRequirementsDiagramExtension.CreateDiagramLaneNodeReference(): diagramLane could not be queried");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Region_DoesNotExist");
            }

            // The reference gets an empty name and the global stereotype registered for its own
            // type, looked up by type rather than by name.
            var diagramLaneNodeReference = new RequirementsDiagramLaneNodeReference(session) { Name = string.Empty };
            diagramLaneNodeReference.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementsDiagramLaneNodeReference));

            // Both ends are set before saving: the node through Instance and the lane through the
            // wrapper property.
            diagramLaneNodeReference.Instance.AbstractDiagramNode = insertedNode;
            diagramLaneNodeReference.RequirementsDiagramLane = diagramLane;

            // Saved through the same session that created the node, so node and lane link are
            // handled by that one session.
            session.Save(diagramLaneNodeReference);

            return diagramLaneNodeReference;
        }

        /// <summary>
        /// Exact membership test, for example the full name of ActivityDiagram passes but any name
        /// absent from the set returns false.
        /// </summary>
        protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName) => ValidSemanticTypes.Contains(semanticEntityTypeFullName);
    }
}
