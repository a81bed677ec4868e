/*
 * Places a new block node on a block diagram. CreateTmpNode builds a temporary node whose block
 * belongs to the diagram's owner, and SetTmpNodePosition snaps it to the mouse position. A dialog
 * is then built. CreateFormNodeDialog uses a form-based dialog when the form context and form
 * lookup succeed, and wires name and stereotype edits back onto the temporary node; otherwise it
 * falls back to CreateNodeDialog. ShowDialog prefers a form pane. Save inserts the dialog content
 * into the diagram, and DeleteTmpNodeFromDiagram also removes any node that still lacks an entity
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockNodes")]
    public class AddBlockNodeStateMachine : AddNodeStateMachine<BlockNodeViewModel>
    {
        #region Overrides of AddNodeStateMachine<BlockNodeViewModel>

        /// <summary>
        /// The node comes from base.CreateNode. Its stereotype colour is looked up by the active
        /// form's context stereotype id when there is one; otherwise it is looked up by the block
        /// entity type name.
        /// </summary>
        protected override BlockNodeViewModel CreateTmpNode()
        {
            var addedViewModel = base.CreateNode();

            addedViewModel.Block = new BlockNodeBlockViewModel();
            addedViewModel.Block.InitNew(Diagram.OwnerEntityId, addedViewModel);

            addedViewModel.Block.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(addedViewModel);

            return addedViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var changedViewModels = new List<ViewModel>();

            // The insert reads from the cast dialog model, not from TmpNode, and the list returned
            // holds just this one result.
            var addedViewModel = ViewModelService.InsertViewModelAndQueryResult<BlockNodeViewModel>(
                        Diagram, Dialog, OwnerPropertyName, 0, false);

            changedViewModels.Add(addedViewModel);
            return changedViewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // The position is rounded to whole units, so (12.6, 40.4) becomes (13, 40). Math.Round
            // rounds halves to even, so 12.5 gives 12. The new node starts collapsed.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// This is null when the base dialog is not a BlockNodeDialogModel, for example when a form
        /// dialog model was created instead.
        /// </summary>
        private BlockNodeDialogModel Dialog => base.Dialog as BlockNodeDialogModel;

        /// <summary>
        /// The dialog takes the node's geometry first. If the node overlaps the diagram regions,
        /// the method throws with a message key. If the node lies in a block diagram lane, the
        /// first such lane becomes the container, and write access to it is checked.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<BlockNodeDialogModel>(Diagram, 0, GetFilters());

            SetNodeDialogPosition(TmpNode, dialogModel);

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception(@"_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode)
                .OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();

            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);

            dialogModel.StereoTypeCustomColor = TmpNode.Block.StereoTypeCustomColor;

            return dialogModel;
        }

        /// <summary>
        /// The dialog is given the node's position, size and z-order, so it covers the place where
        /// the node will appear.
        /// </summary>
        private void SetNodeDialogPosition(BlockNodeViewModel tmpNodeViewModel, BlockNodeDialogModel dialogModel)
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
            // ToList takes a snapshot, so nodes can be removed while they are being iterated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(SemanticEntityType);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";

        /// <summary>
        /// Any of three failures falls back to the plain dialog: no owner id, no form found, or a
        /// form that is not an IFormDialogModel. Otherwise the name and stereotype actions and the
        /// node factory are wired up, and the overlap check runs before the actions are applied to
        /// TmpNode.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerId, out var containerRegionOrLaneId))
                return CreateNodeDialog();

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerId, Diagram, OwnerPropertyName,
                    out var nodeDialogModel))
                return CreateNodeDialog();

            if (nodeDialogModel is not IFormDialogModel uFormDialogModel)
                return CreateNodeDialog();

            uFormDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containerRegionOrLaneId);

            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            uFormDialogModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            uFormDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
            uFormDialogModel.CreateNewNodeFunction = CreateNewNode;

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception(@"_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            uFormDialogModel.SetPropertyChangedActions(TmpNode);

            return nodeDialogModel;
        }

        /// <summary>
        /// The owner defaults to the diagram's owner. Only on a BlockDiagram, a lane that contains
        /// the node replaces the owner with its semantic element and supplies the container id,
        /// after its write access is checked. The method returns false only when the resulting
        /// owner is null.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel containingLane = null;
            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                containingLane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(TmpNode);

            if (containingLane != null)
            {
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            semanticElementOwnerEntityId = containingLane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;

            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Name edits are ignored for nodes that are not block nodes.
            if (node is not BlockNodeViewModel blockNodeViewModel) return;
            blockNodeViewModel.Block.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (node is not BlockNodeViewModel blockNodeViewModel)
                return;

            // An unknown stereotype name leaves StereoTypeId null.
            blockNodeViewModel.Block.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// This factory lets the form dialog create more block nodes under a given owner. Unlike
        /// CreateTmpNode, the colour comes only from the form's stereotype id and does not fall
        /// back to the block type.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var viewModel = new BlockNodeViewModel();
            viewModel.InitNew(Diagram.EntityId, Diagram);

            viewModel.Block = new BlockNodeBlockViewModel();
            viewModel.Block.InitNew(semanticElementOwnerId, viewModel);

            viewModel.Block.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return viewModel;
        }

        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // The raw base dialog is handed to the form pane, and the standard dialog is shown
            // only if the pane does not open.
            if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
                base.ShowDialog(eventParams);
        }

        #endregion Overrides of AddNodeStateMachineBase
    }
}
