/*
 * Adds a node for an existing semantic entity to a class diagram, accepting only entities whose
 * full type name is in a fixed list of class, requirement and diagram types. After a validation
 * step, creation is handed to RiaDiagramService.ExecuteCreateNode. A missing result is both logged
 * to the session and raised as an exception, so a failed creation never passes silently.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices
{
    public class AddNodeWithFormToClassDiagramExtension : AddNodeToDiagramExtensionBase<ClassDiagram>
    {
        
        /// <summary>
        /// Full type names matched by exact, case-sensitive string comparison, so a name differing
        /// only in case or namespace is rejected. The set is static and shared by every instance.
        /// </summary>
        private static HashSet<string> ValidSemanticTypes = new HashSet<string>()
        {
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass",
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

        protected override void AddNodeToDiagram(RiaSession session, object contextEntity, ClassDiagram contextDiagram, IFormNodeView nodeData)
        {
            
            ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);

            // Null means no node entity was produced; the session message is added before the
            // throw, so it is recorded even though the operation aborts.
            var createdDiagramEntityId = RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);
            if (createdDiagramEntityId == null)
            {
                session.AddServerMessage(MessageType.Error, "AddNodeWithFormToClassDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
                throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotCreated");
            }
        }

        private void ExecuteCustomValidation(RiaSession session, ClassDiagram classDiagram, object contextEntity, IFormNodeView nodeData)
        {
        }

        protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
        {
            // Returns true only for names in ValidSemanticTypes; for example the full name of
            // ClassDiagram passes, while any type not listed returns false.
            return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
        }
    }
}
