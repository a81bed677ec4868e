/*
 * Lets stakeholder view models be placed on a diagram as StakeholderNodeViewModel nodes; the
 * attribute names the requirements diagram window model type and the "AdditionalNodes" context.
 * CanAddElementToDiagram and BuildNode accept the same case, a StakeholderViewModel. BuildNode
 * positions the node built by BuildStakeholderNode and then applies the base node properties.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class StakeholderElementNodeBuilder : DiagramElementNodeBuilder<StakeholderNodeViewModel>
    {
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
        {
            bool result = false;
            if (elementViewModel is StakeholderViewModel)
            {
                result = true;
            }
            return result;
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
        {
            if (elementViewModel is StakeholderViewModel)
            {
                GraphNodeViewModel node = BuildStakeholderNode(targetDiagramViewModel, elementViewModel);
                node.X = nodePositionX;
                node.Y = nodePositionY;
                this.SetNodeBaseProperties(node);
                return node;
            }
            // Any other element yields null, matching CanAddElementToDiagram's false.
            return null;
        }

        /// <summary>
        /// Initialises the node against the diagram's entity and adds it to the diagram before
        /// creating its semantic part. That part is marked query-only before Init binds it to the
        /// dragged stakeholder's entity id.
        /// </summary>
        private StakeholderNodeViewModel BuildStakeholderNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
        {
            var stakeholderNode = new StakeholderNodeViewModel();
            stakeholderNode.InitNew(diagramViewModel.EntityId);
            this.AddNodeToDiagram(diagramViewModel, stakeholderNode);
            stakeholderNode.Stakeholder = new StakeholderNodeSemanticViewModel();
            stakeholderNode.Stakeholder.IsQueryOnly = true;
            stakeholderNode.Stakeholder.Init(dragViewModel.EntityId, null);
            return stakeholderNode;
        }

        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get
            {
                yield return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";
            }
        }
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get
            {
                yield return "Stakeholder";
            }
        }
    }
}
