/*
 * Provides two handlers that add a port onto a part node or reference node in an internal block
 * diagram: one for standard ports and one for flow ports. Each handler first builds a temporary
 * sub node and gives it a port part view model tied to the target node's owner entity. The dialog
 * code in the other partial half reads that temporary node, so CreateTmpSubNode has to run before
 * the dialog is built. On save, each handler passes its typed dialog and the target node to the
 * block service's InsertPortPart operation and returns the one view model it gets back.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Der AddStandardPortPartNodeCustomStateMachine wird verwendet, um eine Instanz des Knotens <c>StandardPortPartNodeViewModel</c> zu erstellen und in das Diagramm aufzunehmen
    /// </summary>
    /// <generated offset="1" />
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel", "StandardPortPartNodes")]
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel", "StandardPortPartNodes")]
    public partial class AddStandardPortPartNodeCustomStateMachine : AddSubNodeStateMachine<StandardPortPartNodeViewModel>
    {
        #region Instantiation

        /// <summary>
        /// Erstellt eine neue Instanz des Knotens <c>StandardPortPartNodeViewModel</c>
        /// </summary>
        /// <returns>Erstellte Knoten</returns>
        /// <generated offset="1" />
        protected override StandardPortPartNodeViewModel CreateTmpSubNode()
        {
            // The base creates the bare sub node. The port part view model is attached here so
            // that the dialog's change handlers have something to write the name and stereotype
            // into.
            var subNode = CreateSubNode();

            subNode.StandardPortPart = new StandardPortPartNodeStandardPortPartViewModel();
            // InitNew links the new part to the owner entity of the target part or reference node,
            // and back to the sub node that displays it.
            subNode.StandardPortPart.InitNew(TargetNode.OwnerEntityId, subNode);

            return subNode;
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

            // Dialog is the typed property from the other partial half. Its as cast yields null
            // when the base dialog is some other type, and that null would then be passed on to
            // the service.
            var viewModelResult = InsertStandardPortPart(Dialog);
            result.Add(viewModelResult);

            return result;

        }
        /// <summary>
        /// Asks the block service to create the standard port part. The data array holds the target
        /// node first and the dialog second, no view models are marked for deletion, and
        /// insertAsNew is false.
        /// </summary>
        private ViewModel InsertStandardPortPart(StandardPortNodeDialogModel dialogModel)
        {
            bool insertAsNew = false;

            List<ViewModel> deleteViewModels = new List<ViewModel>();
            var data = new ViewModel[] { TargetNode, dialogModel };
            // The service and the operation are named by strings, so the compiler does not notice
            // if either is renamed on the service side.
            return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "InsertPortPart", dialogModel, data, deleteViewModels, insertAsNew );
        }
        #endregion

        #region SetNodePosition
        /// <inheritdoc />
        /// <generated offset="1" />
        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            // Adds no behaviour of its own, so the temporary sub node is placed by the base rules.
            base.SetTmpSubNodePosition(mousePosition);
        }
        #endregion
    }
    /// <summary>
    /// Der AddFlowPortPartNodeCustomStateMachine wird verwendet, um eine Instanz des Knotens <c>FlowPortPartNodeViewModel</c> zu erstellen und in das Diagramm aufzunehmen
    /// </summary>
    /// <generated offset="1" />
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartNodeViewModel", "FlowPortPartNodes")]
    [AddSubNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferenceNodeViewModel", "FlowPortPartNodes")]
    public partial class AddFlowPortPartNodeCustomStateMachine : AddSubNodeStateMachine<FlowPortPartNodeViewModel>
    {
        #region Instantiation

        /// <summary>
        /// Erstellt eine neue Instanz des Knotens <c>FlowPortPartNodeViewModel</c>
        /// </summary>
        /// <returns>Erstellte Knoten</returns>
        /// <generated offset="1" />
        protected override FlowPortPartNodeViewModel CreateTmpSubNode()
        {
            // Follows the same steps as the standard port handler, but attaches a flow port part
            // view model.
            var subNode = CreateSubNode();

            subNode.FlowPortPart = new FlowPortPartNodeFlowPortPartViewModel();
            // Ties the flow port part to the target node's owner entity and to the sub node that
            // shows it.
            subNode.FlowPortPart.InitNew(TargetNode.OwnerEntityId, subNode);

            return subNode;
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

            // Uses the flow port dialog from the other partial half, which is null if the base
            // dialog is not a flow port dialog.
            var viewModelResult = InsertFlowPortPart(Dialog);
            result.Add(viewModelResult);

            return result;

        }
        /// <summary>
        /// Flow ports go through the same InsertPortPart operation as standard ports. Here the flow
        /// port dialog is both the operation argument and the second data entry, after the target
        /// node.
        /// </summary>
        private ViewModel InsertFlowPortPart(FlowPortNodeDialogModel dialogModel)
        {
            bool insertAsNew = false;

            List<ViewModel> deleteViewModels = new List<ViewModel>();
            var data = new ViewModel[] { TargetNode, dialogModel };
            return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "InsertPortPart", dialogModel, data, deleteViewModels, insertAsNew );
        }
        #endregion

        #region SetNodePosition
        /// <inheritdoc />
        /// <generated offset="1" />
        protected override void SetTmpSubNodePosition(SemanticPoint mousePosition)
        {
            // Only forwards to the base, so a flow port sub node follows the same mouse placement
            // as any other sub node.
            base.SetTmpSubNodePosition(mousePosition);
        }
        #endregion
    }
}
