/*
 * Interactive placement of a SystemContextDiagramNodeViewModel, registered through nine
 * AddNodeHandlerDiagramContext attributes. Each attribute pairs a diagram window model type name
 * with a property name: ChildSystemContextDiagramNodes, SystemContextDiagramNodes, or
 * AdditionalNodes for the seven other diagram kinds. The class overrides three AddNodeStateMachine
 * hooks. CreateTmpNode builds and prepares a temporary node tied to the diagram's owner entity.
 * SetTmpNodePosition snaps it to whole coordinates from the mouse. Save inserts it into the
 * diagram under OwnerPropertyName and reports the resulting view. The three hooks share the base
 * class's Diagram, TmpNode and OwnerPropertyName.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    using Ixtevo.RiaFramework.RiaDiagram.Handler;
    using Ixtevo.RiaFramework.RiaViewModel.Handler;
    using System.Collections.Generic;

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "ChildSystemContextDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "SystemContextDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddSystemContextDiagramNodeStateMachine : Ixtevo.RiaFramework.RiaDiagram.Handler.AddNodeStateMachine<Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel>
    {
        /// <summary>
        /// Erzeugt den TmpNode.
        /// </summary>
        protected override Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramNodeViewModel CreateTmpNode() {
            // Calls base.CreateNode, not base.CreateTmpNode, and then adds the setup below.
            SystemContextDiagramNodeViewModel tmpNode = base.CreateNode();
            // The temporary semantic element and CreationSemanticElementId both take the diagram's
            // OwnerEntityId, so the new node is tied to the entity that owns this diagram.
            tmpNode.InitTempSemanticElement(this.Diagram.OwnerEntityId);
            tmpNode.CreationSemanticElementId = this.Diagram.OwnerEntityId;
            // Brings the temporary node to the front of the diagram before it is returned.
            this.Diagram.BringToFront(tmpNode);
            return tmpNode;
        }

        /// <summary>
        /// Fügt den TmpNode zum Diagramm hinzu und gibt eine Liste der erzeugten Views zurück.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> Save() {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> views = new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
            // Inserts TmpNode into Diagram under OwnerPropertyName with the arguments 0 and false,
            // and takes back the view model that InsertViewModelAndQueryResult returns.
            var view = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<SystemContextDiagramNodeViewModel>(base.Diagram, base.TmpNode, base.OwnerPropertyName, 0, false);
            views.Add(view);
            // The list always holds exactly one entry, the inserted node's view.
            return views;
        }

        /// <summary>
        /// Setzt die Position des Tmp-Nodes.
        /// </summary>
        /// <param name="mousePosition"></param>
        protected override void SetTmpNodePosition(Ixtevo.RiaFramework.RiaViewModel.Handler.SemanticPoint mousePosition) {
            // System.Math.Round uses banker's rounding by default: a mouse position of (120.6,
            // 45.5) becomes (121, 46), while 44.5 becomes 44.
            base.TmpNode.X = System.Math.Round(mousePosition.X);
            base.TmpNode.Y = System.Math.Round(mousePosition.Y);
            // Resets IsExpanded to false on every position update, so the node is always placed
            // collapsed.
            base.TmpNode.IsExpanded = false;
        }
    }
}
