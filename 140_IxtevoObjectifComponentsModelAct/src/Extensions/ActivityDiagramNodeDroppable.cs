/*
 * Turns a drop onto any of the diagram windows listed below into an ActivityDiagramNodeViewModel
 * that references the dragged entity. BuildNode creates the node and initializes it under the
 * target diagram. It then adds the node to that diagram and points its temporary semantic element
 * at the dragged entity. Base node properties are applied last.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
/// <summary>
/// Each attribute names a window model and the collection that receives the node:
/// ActivityDiagramWindowModel uses ChildActivityDiagramNodes and every other window uses
/// AdditionalNodes.
/// </summary>
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ChildActivityDiagramNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext(@"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
public class ActivityDiagramNodeDroppable : DiagramNodeDroppable<ActivityDiagramNodeViewModel>
{
		/// <summary>
		/// Gives the base class the entity type full name this droppable reports as valid.
		/// </summary>
		protected override string ValidDiagramEntityTypeFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram";
			}
		}

		public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
		{
			ActivityDiagramNodeViewModel node = new ActivityDiagramNodeViewModel();  
			// The node is initialized and attached to the target diagram first; after that, both
			// its temporary semantic element and CreationSemanticElementId take the dragged view
			// model's EntityId.
			node.InitNew(targetDiagramViewModel.EntityId, targetDiagramViewModel);
			AddNodeToDiagram(targetDiagramViewModel, node);
			node.InitTempSemanticElement(dragViewModel.EntityId);
			node.CreationSemanticElementId = dragViewModel.EntityId;
			this.SetNodeBaseProperties(node);
			return node;
		}
}
}
