/*
 * Lets an existing system context diagram be shown as a node inside other diagrams. It mirrors the
 * goal diagram extensions: SystemContextDiagramNodeBuilder accepts only a
 * SystemContextDiagramViewModel and places a SystemContextDiagramNodeViewModel at given
 * coordinates. SystemContextDiagramNodeDroppable builds the same node on a drop. Both register
 * nine target window models, including the goal diagram through AdditionalNodes. Both create the
 * node, add it to the target diagram, bind a temporary semantic element for the dragged entity,
 * and then set base properties.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
	using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;

	// TARGET Context ================================================================================================================
	[AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "ChildSystemContextDiagramNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
         "AdditionalNodes")]
     [AddNodeDiagramContext(
         "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
         "AdditionalNodes")]
	public class SystemContextDiagramNodeBuilder : DiagramElementNodeBuilder<SystemContextDiagramNodeViewModel>
    {
        // Accepts only a SystemContextDiagramViewModel; a goal diagram or any other view model
        // yields false.
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
        {
            return elementViewModel is SystemContextDiagramViewModel;
        }

        // Returns null when the element is not a SystemContextDiagramViewModel. Otherwise the node
        // is built and added first, then positioned at the given coordinates unchanged, then given
        // base properties.
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
        {
            if (elementViewModel is SystemContextDiagramViewModel)
            {
                var newNode = BuildRequirementDiagramNode(targetDiagramViewModel, elementViewModel);
                newNode.X = nodePositionX;
                newNode.Y = nodePositionY;

                SetNodeBaseProperties(newNode);
                return newNode;
            }
            return null;
        }

        // Creates the node with the target diagram's entity id and adds it to that diagram before
        // binding the dragged entity's id. The id goes both to the temporary semantic element and
        // to CreationSemanticElementId. This InitNew overload takes only the id, without the
        // diagram view model.
        private SystemContextDiagramNodeViewModel BuildRequirementDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
        {
            var newNode = new SystemContextDiagramNodeViewModel();
            
            newNode.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, newNode);

            newNode.InitTempSemanticElement(dragViewModel.EntityId);
            newNode.CreationSemanticElementId = dragViewModel.EntityId;

            return newNode;
        }
        // The single stereotype name this builder reports; it differs from the goal diagram
        // builder's name, which keeps the two node kinds apart.
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get
            {
                yield return "SystemContextDiagram";
            }
        }

        // This type name matches ValidDiagramEntityTypeFullName in
        // SystemContextDiagramNodeDroppable; keep the two in step.
        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get
            {
                yield return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram";
            }
        }
    }


    // TARGET Context ================================================================================================================
    [AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "ChildSystemContextDiagramNodes")]
    [AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
		"AdditionalNodes")]
	[AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
		"AdditionalNodes")]
	public class SystemContextDiagramNodeDroppable : DiagramNodeDroppable<SystemContextDiagramNodeViewModel>
    {
        /// <summary>
        /// The full entity type name required of a dropped element; it is the SystemContextDiagram
        /// type, not the GoalDiagram type used by the goal droppable in the same namespace.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram";
            }
        }

        /// <summary>
        /// This override performs no type check and always returns a node. InitNew here also
        /// receives the target diagram view model. As in the builder, the node is added to the
        /// diagram before its semantic element is bound, and base properties are applied last.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            var newNode = new SystemContextDiagramNodeViewModel();
            newNode.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
            AddNodeToDiagram(targetDiagramViewModel, newNode);

            newNode.InitTempSemanticElement(dragViewModel.EntityId);
            newNode.CreationSemanticElementId = dragViewModel.EntityId;

            SetNodeBaseProperties(newNode);

            return newNode;
        }
    }
}
