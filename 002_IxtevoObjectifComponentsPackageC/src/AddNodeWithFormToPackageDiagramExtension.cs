/*
 * Handles a request to add a node, with form data, to a package diagram. AddNodeToDiagram first
 * runs a validation step and then passes the node data to RiaDiagramService.ExecuteCreateNode. If
 * that call returns a null id, the request fails. IsSemanticEntityTypeValid checks the dropped
 * entity's type name against a fixed set of full type names, so only those kinds of element can be
 * placed on a package diagram.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices
{
    public class AddNodeWithFormToPackageDiagramExtension : AddNodeToDiagramExtensionBase<PackageDiagram>
    {

        /// <summary>
        /// Holds the full type names that may appear as nodes on a package diagram. The HashSet
        /// uses the default string comparer, so a name must match exactly, including case. A null
        /// or unlisted name is rejected.
        /// </summary>
        private static HashSet<String> ValidSemanticTypes = new HashSet<string> {
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", 
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
            "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
        };

        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, PackageDiagram contextDiagram, IFormNodeView nodeData)
        {
            // Validation runs before ExecuteCreateNode, so an exception thrown here stops the
            // request before any node is created.
            ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);

            var configuration = nodeData;
            var newNodeEntityId = RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, configuration);

            // A null id means no node was created. An info message is recorded on the session, and
            // the thrown text is a message key rather than readable prose.
            if (newNodeEntityId == null)
            {
                session.AddServerMessage(MessageType.Info, "AddNodeWithFormToPackageDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set", null);
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
            }
        }

        private void ExecuteCustomValidation(RiaSession session, PackageDiagram packageDiagram, object contextEntity, IFormNodeView nodeData)
        {
        }

        protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
        {
            // This is the hook the base class asks whether the semantic entity type is accepted on
            // this diagram kind.
            return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
        }
    }
}
