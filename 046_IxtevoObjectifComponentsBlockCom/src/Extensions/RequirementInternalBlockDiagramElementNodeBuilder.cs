/*
 * Turns an internal block diagram view model into a requirement internal block diagram node on any
 * of nine diagram kinds. On internal block and block diagrams the node goes into the
 * ChildReqInternalBlockDiagramNodes context, and elsewhere into AdditionalNodes.
 * CanAddElementToDiagram and BuildNode share one type test, so an InternalBlockDiagramViewModel is
 * the only input that yields a node. BuildNode hands creation to
 * BuildRequirementInternalBlockDiagramNode, which initialises, attaches and binds the node.
 * BuildNode then sets the caller's position and the base properties. The two string properties
 * expose the one entity type and the one stereotype involved.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions {
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class RequirementInternalBlockDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementInternalBlockDiagramNodeViewModel> {

        /// <summary>
        /// Answers true for InternalBlockDiagramViewModel or a subclass without looking at the
        /// target diagram, so no access check happens here.
        /// </summary>
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel) {
            bool isValid = false;
            if (elementViewModel is InternalBlockDiagramViewModel) {
                isValid = true;
            }
            return isValid;
        }

        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY) {
            if (elementViewModel is InternalBlockDiagramViewModel) {
                GraphNodeViewModel newNode = this.BuildRequirementInternalBlockDiagramNode(targetDiagramViewModel, elementViewModel);
                // Position comes from the caller's arguments and is set before
                // SetNodeBaseProperties runs.
                newNode.X = nodePositionX;
                newNode.Y = nodePositionY;
                this.SetNodeBaseProperties(newNode);
                return newNode;
            }
            // Null for every other element, consistent with CanAddElementToDiagram returning false
            // for it.
            return null;
        }

        private RequirementInternalBlockDiagramNodeViewModel BuildRequirementInternalBlockDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel) {
            RequirementInternalBlockDiagramNodeViewModel requirementBlockDiagramNodeViewModel = new RequirementInternalBlockDiagramNodeViewModel();
            requirementBlockDiagramNodeViewModel.InitNew(diagramViewModel.EntityId);
            this.AddNodeToDiagram(diagramViewModel, requirementBlockDiagramNodeViewModel);
            // The element's own EntityId becomes both the temporary semantic element and
            // CreationSemanticElementId, so the node points at the dragged internal block diagram.
            requirementBlockDiagramNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
            requirementBlockDiagramNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
            return requirementBlockDiagramNodeViewModel;
        }

        public override IEnumerable<string> VisibleSemanticEntityTypeNames {
            get {
                // A single entity wrapper type name, which differs from the view model type that
                // CanAddElementToDiagram tests.
                yield return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram";
            }
        }

        public override IEnumerable<string> SemanticStereotypeNames {
            get {
                yield return "InternalBlockDiagram";
            }
        }

    }
}
