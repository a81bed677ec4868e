/*
 * Lets an existing goal diagram be shown as a node inside other diagrams. GoalDiagramNodeBuilder
 * accepts only a GoalDiagramViewModel and builds a GoalDiagramNodeViewModel at a given position.
 * GoalDiagramNodeDroppable builds the same kind of node when a goal diagram entity is dropped.
 * Both classes register the same nine target window models through AddNodeDiagramContext. In both,
 * the node is initialised against the target diagram's entity id, added to the diagram, bound to a
 * temporary semantic element for the dragged entity, and finally given its base properties.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;

    /// <summary>
    /// Each attribute pairs a target window model, named by its full type name, with the collection
    /// property that holds the new node. The goal and system context diagrams use
    /// ChildGoalDiagramNodes and every other target uses AdditionalNodes. The type names and the
    /// AdditionalNodes strings are plain literals that the compiler does not check, so renaming a
    /// target type or property means editing them here and in the droppable below.
    /// </summary>
    [AddNodeDiagramContext(
        "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", nameof(GoalDiagramWindowModel.ChildGoalDiagramNodes))]
    [AddNodeDiagramContext(
        "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", nameof(SystemContextDiagramWindowModel.ChildGoalDiagramNodes))]
    [AddNodeDiagramContext(
        "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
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
	public class GoalDiagramNodeBuilder : DiagramElementNodeBuilder<GoalDiagramNodeViewModel>
    {
        // Only a GoalDiagramViewModel is accepted; any other element view model, including other
        // diagram kinds, yields false.
        public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
        {
            return elementViewModel is GoalDiagramViewModel;
        }

        // Returns null for any element that is not a GoalDiagramViewModel, so callers must handle
        // a missing node. Position is assigned only after the node has been created and added to
        // the diagram.
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
        {
            if (elementViewModel is GoalDiagramViewModel)
            {
                var newNode = BuildRequirementDiagramNode(targetDiagramViewModel, elementViewModel);
                // The coordinates are copied as given, without rounding.
                newNode.X = nodePositionX;
                newNode.Y = nodePositionY;

                SetNodeBaseProperties(newNode);
                return newNode;
            }
            return null;
        }

        // Builds the node, attaches it to the diagram identified by diagramViewModel.EntityId, and
        // only then binds a temporary semantic element to the dragged entity's id. The same id is
        // kept in CreationSemanticElementId. This InitNew overload receives only the entity id,
        // whereas the droppable's call also passes the diagram view model.
        private GoalDiagramNodeViewModel BuildRequirementDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
        {
	        var newNode = new GoalDiagramNodeViewModel();
            
            newNode.InitNew(diagramViewModel.EntityId);
            AddNodeToDiagram(diagramViewModel, newNode);

            newNode.InitTempSemanticElement(dragViewModel.EntityId);
            newNode.CreationSemanticElementId = dragViewModel.EntityId;

            return newNode;
        }
        public override IEnumerable<string> SemanticStereotypeNames
        {
            get
            {
                yield return "GoalDiagram";
            }
        }

        // The single type name here matches ValidDiagramEntityTypeFullName in
        // GoalDiagramNodeDroppable; changing one without the other lets the two paths accept
        // different entities.
        public override IEnumerable<string> VisibleSemanticEntityTypeNames
        {
            get
            {
                yield return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram";
            }
        }
    }


    // TARGET Context ================================================================================================================
    [AddNodeDiagramContext(
        "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", nameof(GoalDiagramWindowModel.ChildGoalDiagramNodes))]
    [AddNodeDiagramContext(
        "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", nameof(SystemContextDiagramWindowModel.ChildGoalDiagramNodes))]
    [AddNodeDiagramContext(
		"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel",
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
	public class GoalDiagramNodeDroppable : DiagramNodeDroppable<GoalDiagramNodeViewModel>
    {
        /// <summary>
        /// The full entity type name a dropped element must carry for this droppable; it is the
        /// GoalDiagram type, the same one the builder lists as visible.
        /// </summary>
        protected override string ValidDiagramEntityTypeFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram";
            }
        }

        /// <summary>
        /// Unlike the builder's BuildNode, this override does no type check on dragViewModel and
        /// always returns a node. It passes the target diagram view model to InitNew, adds the
        /// node, binds the dragged entity's id as the temporary semantic element, and applies base
        /// properties last.
        /// </summary>
        public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
        {
            var newNode = new GoalDiagramNodeViewModel();
            newNode.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
            AddNodeToDiagram(targetDiagramViewModel, newNode);

            newNode.InitTempSemanticElement(dragViewModel.EntityId);
            newNode.CreationSemanticElementId = dragViewModel.EntityId;

            SetNodeBaseProperties(newNode);

            return newNode;
        }
    }
}
