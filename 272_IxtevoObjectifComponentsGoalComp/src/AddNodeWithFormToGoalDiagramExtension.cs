/*
 * Lets a GoalDiagram receive nodes created from a form, but only for a fixed set of semantic
 * entity types. AddNodeToDiagram runs the custom validation step first. It then passes the
 * session, context entity, diagram and form node data to RiaDiagramService.ExecuteCreateNode and
 * treats a missing entity id as failure. IsSemanticEntityTypeValid decides which types are
 * accepted by looking up a full type name in a static set shared by all instances.
 */
using System;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    public class AddNodeWithFormToGoalDiagramExtension : AddNodeToDiagramExtensionBase<GoalDiagram>
    {
        /// <summary>
        /// Contains names of entity's semantic types that are allowed to be added to this diagram
        /// </summary>
        private static HashSet<string> ValidSemanticTypes = new HashSet<string>() {
                typeof(Goal).FullName,
                typeof(Stakeholder).FullName,
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
                "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
                "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
                "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
                "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
                "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"
            };

        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, GoalDiagram contextDiagram, IFormNodeView nodeData)
        {
            // A specific call out avoids code generation for diagrams with data-dependent code.
            ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);
            // The node itself is created by the diagram service; this method only checks the
            // outcome.
            var newNodeEntityId = RiaFramework.RiaDiagramServices.RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);

            // A null id means no node was created. The error text is posted to the session before
            // throwing, so the client gets a readable diagnostic, while the exception message is
            // only the short code string.
            if (newNodeEntityId == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "AddNodeWithFormToGoalDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
            }
        }


        private void ExecuteCustomValidation(RiaSession session, GoalDiagram goalDiagram, object contextEntity, IFormNodeView nodeData)
        {

        }

        protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
        {
            // Uses the default string comparer, so the match is case-sensitive and a name
            // differing only in case is rejected. A null name returns false rather than throwing.
            return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
        }
    }
}
