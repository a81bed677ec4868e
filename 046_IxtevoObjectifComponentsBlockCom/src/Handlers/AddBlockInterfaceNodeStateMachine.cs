/*
 * Places a new block-interface node on block diagrams and internal block diagrams. A temporary
 * node follows the mouse, a dialog collects the element's data, and Save inserts the result
 * through the view-model service. When an active form supplies an owner context,
 * CreateFormNodeDialog builds a form-based dialog and wires its name and stereotype changes back
 * onto the temporary node. If any step of that lookup fails, it falls back to the plain
 * CreateNodeDialog. ShowDialog tries a form pane before the base popup, and cleanup removes every
 * diagram node that has no entity id yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Registers this handler under the "BlockInterfaceNodes" key for both diagram window models.
    /// </summary>
    [AddNodeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockInterfaceNodes")]
    [AddNodeHandlerDiagramContextAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "BlockInterfaceNodes")]

    public class AddBlockInterfaceNodeStateMachine : AddNodeStateMachine<BlockInterfaceNodeViewModel>
    {

        protected override BlockInterfaceNodeViewModel CreateTmpNode()
        {
            var baseSubNode = base.CreateNode();
            baseSubNode.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
            // The semantic element of the temporary node is owned by the diagram's owner entity;
            // form context can redirect ownership only in CreateFormNodeDialog.
            baseSubNode.BlockInterface.InitNew(Diagram.OwnerEntityId, baseSubNode);
            // The colour comes from the active form's context stereotype when one is set;
            // otherwise it comes from the colour cached for the BlockInterface entity type.
            baseSubNode.BlockInterface.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
            ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
            : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            // Keeps the preview node drawn above existing nodes while it is being placed.
            Diagram.BringToFront(baseSubNode);

            return baseSubNode;
        }

        protected override List<ViewModel> Save()
        {
            var insertedElements = new List<ViewModel>();
            // Inserts using the typed Dialog and returns the element queried back after the
            // insert, wrapped as the single entry of the list.
            var tmpInsertedElement = ViewModelService.InsertViewModelAndQueryResult<BlockInterfaceNodeViewModel>(Diagram, Dialog, OwnerPropertyName);

            insertedElements.Add(tmpInsertedElement); // Neues Element in Diagram einfügen
            return insertedElements;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Rounds coordinates to whole units, for example 120.7 becomes 121. Math.Round
            // defaults to banker's rounding, so 12.5 becomes 12.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            // The preview is kept collapsed while it follows the mouse.
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Null when the base dialog is not a BlockInterfaceNodeDialogModel.
        /// </summary>
        private BlockInterfaceNodeDialogModel Dialog => base.Dialog as BlockInterfaceNodeDialogModel;

        /// <summary>
        /// Fallback if form is not available.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            // The dialog is created in the diagram's context and is restricted by the handler's
            // filters.
            var dialog = ViewModelService.InitViewModel<BlockInterfaceNodeDialogModel>(Diagram, filters: GetFilters());
            SetNodeDialogPosition(TmpNode, dialog);
            // Checks for overlap against all diagram regions only after the dialog has been
            // positioned. The exception text is a message key that aborts creation.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            // Takes the first block-diagram lane among the regions or lanes that contain the
            // temporary node, or null. Write access is validated only when a lane is found, and
            // that check may throw.
            dialog.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialog.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();
            // Links dialog property changes to the temporary node, so the preview follows what the
            // user edits.
            TmpNode.AttachTmpNodeToPropertyChanged(dialog);
                dialog.StereoTypeCustomColor = TmpNode.BlockInterface.StereoTypeCustomColor;
                return dialog;
        }

        /// <summary>
        /// Copies the bounds and z-order so that the dialog overlays the temporary node exactly.
        /// </summary>
        private void SetNodeDialogPosition(BlockInterfaceNodeViewModel tmpNodeViewModel, BlockInterfaceNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();
            // ToList takes a snapshot so that RemoveNode does not change the collection while it
            // is being enumerated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface");
        }

        protected override string SemanticEntityType
        {
            get
            {
                return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
            }
        }

        protected override ViewModel CreateFormNodeDialog()
        {
            // Resolves the owner and lane ids. On failure the form path is dropped in favour of
            // the plain dialog.
            var hasContextIds = TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId);

            if (!hasContextIds)
                return CreateNodeDialog();

            if (!_formDiagramService.TryGetFormByEntityId(base.ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out var dialog))
                return CreateNodeDialog();

            if (!(dialog is IFormDialogModel formDialogModel))
                return CreateNodeDialog();

            // The order matters: the form view is built before the actions are registered, and the
            // actions are applied to TmpNode only after the overlap check passes.
            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);
            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            // Name edits in the form are copied to the temporary node's BlockInterface.Name,
            // starting from an empty string. The stereotype defaults to the stereotype name of the
            // BlockInterface type.
            formDialogModel.AddPropertyChangedAction<string>(nameof(BlockInterface.Name), NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction(nameof(BlockInterface.StereoType), StereoTypeChangedAction, stereoTypeName);
            // Lets the form create further nodes through CreateNewNode.
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            formDialogModel.SetPropertyChangedActions(TmpNode);

            return dialog;
        }

        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            // The owner defaults to the diagram's owner. Only on a BlockDiagram, identified by its
            // entity type id, can a containing lane override it.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel containingLane = null;
            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                containingLane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(TmpNode);
            }

            if (containingLane != null)
            {
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            // Example: the node lies in a lane whose SemanticElementEntityId is null. The lane id
            // is still recorded, but the owner stays the diagram owner.
            semanticElementOwnerEntityId = containingLane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;

            // False only when no owner could be resolved, which makes the caller fall back to the
            // plain dialog.
            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Ignores nodes of any other type.
            if (!(node is BlockInterfaceNodeViewModel nodeViewModel))
                return;

            nodeViewModel.BlockInterface.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is BlockInterfaceNodeViewModel nodeViewModel))
                return;

            // A stereotype name that is not in the cache sets StereoTypeId to null.
            nodeViewModel.BlockInterface.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var newNode = new BlockInterfaceNodeViewModel();
            // The new node belongs to the diagram, while its semantic element belongs to the owner
            // that the form passes in.
            newNode.InitNew(Diagram.EntityId, Diagram);

            newNode.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
            newNode.BlockInterface.InitNew(semanticElementOwnerId, newNode);
            // The colour is looked up with a null id when there is no active form or no context
            // stereotype.
            newNode.BlockInterface.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return newNode;
        }

        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // The base popup is shown only when the dialog could not be opened as a form pane.
            var openedAsForm = WpfViewService.PaneService.TryOpenFormPane(base.Dialog);
            if (!openedAsForm)
                base.ShowDialog(eventParams);
        }
    }
}
