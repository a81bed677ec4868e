/*
 * Lets the user place a requirement node in every diagram window model listed in the attributes,
 * each paired with the collection name given there. CreateTmpNode builds a floating node tied to
 * the diagram's owner entity and brings it to the front. SetTmpNodePosition keeps that node on
 * whole coordinates and collapsed while it follows the mouse. Save inserts the finished node into
 * the diagram under OwnerPropertyName and returns the view model that results.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Der AddRequirementInternalBlockDiagramNodeStateMachine wird verwendet, um eine Instanz des Knotens <c>RequirementInternalBlockDiagramNode</c> zu erstellen und in das Diagramm aufzunehmen
    /// </summary>
    /// <generated offset="1" />
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ChildReqInternalBlockDiagramNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementInternalBlockDiagramNodeStateMachine : AddNodeStateMachine<RequirementInternalBlockDiagramNodeViewModel>
    {
        #region Instantiation

        /// <summary>
        /// Erstellt eine neue Instanz des Knotens <c>RequirementInternalBlockDiagramNodeViewModel</c>
        /// </summary>
        /// <returns>Erstellte Knoten</returns>
        /// <generated offset="1" />
        protected override RequirementInternalBlockDiagramNodeViewModel CreateTmpNode()
        {
            // The base creates the node of the generic type. The lines after this only add the
            // origin and the stacking order.
            var node = base.CreateNode();

            // Records the diagram's owner entity as the element this node was created from.
            node.CreationSemanticElementId = Diagram.OwnerEntityId;

            // hole den Knoten in den Vordergrund
            Diagram.BringToFront(node);

            return node;
        }

        #endregion

        #region Save

        /// <summary>
        /// Fügt den Knoten in das Diagramm ein.
        /// </summary>
        /// <generated />
        protected override List<ViewModel> Save()
        {
            var result = new List<ViewModel>();

            // The generic call inserts TmpNode into Diagram under OwnerPropertyName, then queries
            // back the resulting view model. That view model is the only entry in the returned
            // list.
            var viewModelResult = ViewModelService.InsertViewModelAndQueryResult<RequirementInternalBlockDiagramNodeViewModel>(Diagram, TmpNode, OwnerPropertyName);
            result.Add(viewModelResult);

            return result;

        }
        #endregion

        #region SetNodePosition
        /// <inheritdoc />
        /// <generated />
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round uses banker's rounding by default, so a mouse X of 10.5 becomes 10, 11.5
            // becomes 12 and 10.6 becomes 11. The node therefore always sits on whole coordinates.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);

            // This is set on every position update, so the node stays collapsed for as long as it
            // is being dragged into place.
            TmpNode.IsExpanded = false;
        }
        #endregion
    }
}
