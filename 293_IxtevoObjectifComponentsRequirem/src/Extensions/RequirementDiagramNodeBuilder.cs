/*
 * Adds a node that stands for an existing requirements diagram onto one of the diagram window
 * models listed in the attributes. Only a RequirementsDiagramViewModel element is accepted.
 * BuildNode then creates the node, adds it to the target diagram and links it to the dragged
 * diagram's entity id. It then sets the node's position and applies the base node properties.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    /// <summary>
    /// Each attribute pairs a diagram window model type name with a property name. The requirements
    /// diagram uses ChildRequirementDiagramNodes, and every other listed diagram uses
    /// AdditionalNodes.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "ChildRequirementDiagramNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
        "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]

    public class RequirementDiagramNodeBuilder : DiagramElementNodeBuilder<RequirementDiagramNodeViewModel>
    {
        /// <summary>
        /// The element is accepted by runtime type only. A RequirementsDiagramViewModel or a
        /// subclass passes, and any other view model, including null, gives false.
        /// </summary>
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel,
                                                    ViewModel elementViewModel)
        {
            return elementViewModel is RequirementsDiagramViewModel;
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel,
                                                     ViewModel elementViewModel,
                                                     double nodePositionX,
                                                     double nodePositionY)
        {
            // BuildNode repeats the type check, so a direct call with an unsupported element
            // returns null instead of a node.
            if (elementViewModel is RequirementsDiagramViewModel)
            {
                var node = BuildRequirementDiagramNode(targetDiagramViewModel, elementViewModel);
                // Coordinates are assigned after the helper has already added the node to the
                // diagram, and before SetNodeBaseProperties runs.
                node.X = nodePositionX;
                node.Y = nodePositionY;
                SetNodeBaseProperties(node);
                return node;
            }

            return null;
        }

        private RequirementDiagramNodeViewModel BuildRequirementDiagramNode(DiagramViewModel diagramViewModel,
                                                                            ViewModel dragViewModel)
        {
            // The steps run in order. The node is initialised with the target diagram's id and
            // added to that diagram. Only then does it get a temporary semantic element from the
            // dragged view model's EntityId, which is also kept as CreationSemanticElementId.
            var requirementDiagramNode = new RequirementDiagramNodeViewModel();
            requirementDiagramNode.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, requirementDiagramNode);
            requirementDiagramNode.InitTempSemanticElement(dragViewModel.EntityId);
            requirementDiagramNode.CreationSemanticElementId = dragViewModel.EntityId;
            return requirementDiagramNode;
        }

        /// <summary>
        /// Each of the two lists yields exactly one entry, which ties this builder to the
        /// RequirementsDiagram stereotype and entity type.
        /// </summary>
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get { yield return "RequirementsDiagram"; }
        }

        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get { yield return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"; }
        }
    }
}
