/*
 * Turns a block diagram view model into a requirement block diagram node on any of the nine
 * diagram kinds named in the attributes. On block diagrams the node goes into the
 * ChildReqBlockDiagramNodes context, and elsewhere into AdditionalNodes. CanAddElementToDiagram
 * and BuildNode apply the same type test, so only a BlockDiagramViewModel yields a node. BuildNode
 * hands creation to BuildRequirementBlockDiagramNode, then positions the node and applies base
 * properties.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementBlockDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementBlockDiagramNodeViewModel> {

        /// <summary>
        /// Accepts BlockDiagramViewModel instances and subclasses. The target diagram is never
        /// inspected, so no access check happens here.
        /// </summary>
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel) {
            bool isValid = false;
            if (elementViewModel is BlockDiagramViewModel) {
                isValid = true;
            }
            return isValid;
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY) {
            if (elementViewModel is BlockDiagramViewModel) {
                GraphNodeViewModel newNode = this.BuildRequirementBlockDiagramNode(targetDiagramViewModel, elementViewModel);
                // Coordinates come straight from the caller, unlike the context builders that
                // leave them NaN. Base properties are applied only after the position is set.
                newNode.X = nodePositionX;
                newNode.Y = nodePositionY;
                this.SetNodeBaseProperties(newNode);
                return newNode;
            }
            // Any other element gives null, matching a false answer from CanAddElementToDiagram.
            return null;
        }

        private RequirementBlockDiagramNodeViewModel BuildRequirementBlockDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel) {
            RequirementBlockDiagramNodeViewModel requirementBlockDiagramNodeViewModel = new RequirementBlockDiagramNodeViewModel();
            // InitNew takes only the diagram id here, whereas the droppable's BuildNode also
            // passes the diagram view model.
            requirementBlockDiagramNodeViewModel.InitNew(diagramViewModel.EntityId);
            this.AddNodeToDiagram(diagramViewModel, requirementBlockDiagramNodeViewModel);
            requirementBlockDiagramNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
            requirementBlockDiagramNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
            return requirementBlockDiagramNodeViewModel;
        }

        public override IEnumerable<string> VisibleSemanticEntityTypeNames {
            get {
                // A single fully qualified entity wrapper name, which differs from the view model
                // type that CanAddElementToDiagram tests.
                yield return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";
            }
        }

        public override IEnumerable<string> SemanticStereotypeNames {
            get {
                yield return "BlockDiagram";
            }
        }

    }
}
