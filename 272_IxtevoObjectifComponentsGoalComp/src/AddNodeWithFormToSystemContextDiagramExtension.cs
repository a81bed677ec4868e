/*
 * Lets a SystemContextDiagram receive nodes created from a form, limited to the semantic entity
 * types listed in a static set. AddNodeToDiagram runs the custom validation step, delegates
 * creation to RiaDiagramService.ExecuteCreateNode and raises an error when no entity id comes
 * back. IsSemanticEntityTypeValid is a plain set lookup on the full type name. The set is shared
 * by every instance and is never changed after static initialization.
 */
using System;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    public class AddNodeWithFormToSystemContextDiagramExtension : AddNodeToDiagramExtensionBase<SystemContextDiagram>
    {

        /// <summary>
        /// Contains names of entity's semantic types that are allowed to be added to this diagram
        /// </summary>
        private static HashSet<string> ValidSemanticTypes = new HashSet<string>() {
                typeof(PlannedSystem).FullName,
                typeof(SystemContextElement).FullName,
                typeof(SystemContextRule).FullName,
                typeof(EntityComponent.Entities.IActor).FullName,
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


        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, SystemContextDiagram contextDiagram, IFormNodeView nodeData)
        {
            // A specific call out avoids code generation for diagrams with data-dependent code.
            ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);
            // The returned id is the only signal this method inspects. Whatever the service does
            // internally is taken as success as long as an id is returned.
            var newNodeEntityId = RiaFramework.RiaDiagramServices.RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);

            // On a null id, an error message naming this method is added to the session, and then
            // an Exception carrying the code "Diagram_CreateNodeWithForm_Message_Node_NotCreated"
            // stops the operation.
            if (newNodeEntityId == null)
            {
                session.AddServerMessage(RiaFramework.RiaServiceInterface.MessageType.Error, "AddNodeWithFormToSystemContextDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
            }
        }


        private void ExecuteCustomValidation(RiaSession session, SystemContextDiagram systemContextDiagram, object contextEntity, IFormNodeView nodeData)
        {

        }

        protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
        {
            // Membership is decided by exact, case-sensitive string equality. For example, the
            // SystemContextDiagram full name is accepted because it is listed literally, while an
            // unlisted diagram name returns false.
            return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
        }
    }
}
