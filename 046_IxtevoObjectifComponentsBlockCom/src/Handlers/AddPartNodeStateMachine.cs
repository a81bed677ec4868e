/*
 * Places a new part node on the internal block diagram. A temporary part node is created and
 * brought to the front, and its position follows the mouse in whole units. On save, that temporary
 * node is inserted through the view model service and returned as the only list entry.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// The attribute pairs this handler with the window model type named here and its PartNodes
    /// member.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "PartNodes")]
    public class AddPartNodeStateMachine : AddNodeStateMachine<PartNodeViewModel>
    {
        /// <summary>
        /// This node is attach later to the diagram, it's only for setting the initial position. 
        /// At the end of the initial position recognition it's being deleted from the diagram!
        /// </summary>
        protected override PartNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = CreateNode();
            tmpNodeViewModel.Part = new PartNodePartViewModel();
            // The part is created as new under the diagram's owner entity, with the temporary node
            // as its parent.
            tmpNodeViewModel.Part.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
            Diagram.BringToFront(tmpNodeViewModel);

			return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var result = new List<ViewModel>();
            // The temporary node itself is inserted, so the position set below is what it carries.
            var queryResult = ViewModelService.InsertViewModelAndQueryResult(Diagram, TmpNode,
                OwnerPropertyName, 0, false);
            result.Add(queryResult);

            return result;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round keeps the coordinates whole: a mouse at (120.6, 45.4) gives a node at
            // (121, 45).
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }
    }
}
