/*
 * Drives the interactive creation of a quantity-kind node on a block diagram. A temporary node is
 * built and placed at the rounded mouse position, then a dialog collects its data, and Save
 * inserts the result through ViewModelService. CreateFormNodeDialog tries a form first and falls
 * back to CreateNodeDialog whenever the owner id, the form lookup or the form type check fails.
 * Both dialog paths check the temporary node against the diagram regions and throw a message-keyed
 * exception on overlap. Form callbacks copy name and stereotype edits back onto the temporary
 * node's QuantityKind wrapper, and ShowDialog prefers a form pane over the base dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Forms;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    /// <summary>
    /// Binds this handler to the QuantityKindNodes collection of the block diagram window model
    /// named in the attribute.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel",nameof(BlockDiagramWindowModel.QuantityKindNodes))]
    public class AddQuantityKindNodeStateMachine : AddNodeStateMachine<QuantityKindNodeViewModel>
    {
        protected override QuantityKindNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = base.CreateNode();
            tmpNodeViewModel.QuantityKind = new QuantityKindNodeQuantityKindViewModel();
            // The semantic element is owned by the diagram's owner entity here; a lane owner is
            // only chosen later, in TryGetFormContextEntityIds.
            tmpNodeViewModel.QuantityKind.InitNew(base.Diagram.OwnerEntityId, tmpNodeViewModel);

            // The colour comes from the active form's context stereotype when there is one,
            // otherwise from the QuantityKind type name.
            tmpNodeViewModel.QuantityKind.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(
                    ActiveForm.FormContextStereoTypeId.Id)
                : CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(
                    SemanticEntityType);

            base.Diagram.BringToFront(tmpNodeViewModel);

            return tmpNodeViewModel;
        }

        protected override List<ViewModel> Save()
        {
            var changedElements = new List<ViewModel>();
            // Dialog is the typed property below, so the inserted values come from the plain node
            // dialog; the single inserted view model is returned in a one-element list.
            var result = ViewModelService.InsertViewModelAndQueryResult<QuantityKindNodeViewModel>(Diagram, Dialog, OwnerPropertyName, 0);
            changedElements.Add(result);
            return changedElements;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Coordinates are rounded with Math.Round's default to-even rule, so 120.6 becomes 121
            // and 120.5 becomes 120.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        private QuantityKindNodeDialogModel Dialog
        {
            // Yields null when the base dialog is a form model rather than a
            // QuantityKindNodeDialogModel.
            get { return base.Dialog as QuantityKindNodeDialogModel; }
        }

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<QuantityKindNodeDialogModel>(base.Diagram, 0, this.GetFilters());

            // The position is copied before the overlap check, so the dialog mirrors the node's
            // geometry even when the check then throws.
            this.SetNodeDialogPosition(this.TmpNode, dialogModel);

            // Throwing here leaves the temporary node unattached to the dialog, because attachment
            // only happens further down.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList())) throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

            // Only the first containing lane of block-lane type is used; regions and other lane
            // types are skipped, and the result is null when none contains the node.
            dialogModel.ContainerDiagramLane = this.Diagram.GetNodeContainingRegionOrLane(this.TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();
            this.TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.QuantityKind.StereoTypeCustomColor;
            return dialogModel;
        }

        private void SetNodeDialogPosition(QuantityKindNodeViewModel tmpNodeViewModel, QuantityKindNodeDialogModel dialogModel)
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

            // Removes every node without an EntityId, not just the current temporary one; ToList
            // snapshots the matches so RemoveNode does not change the collection while it is being
            // enumerated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeof(QuantityKind).FullName);
        }
        protected override string SemanticEntityType => typeof(QuantityKind).FullName;

        protected override ViewModel CreateFormNodeDialog()
        {
            // Each failed step falls back to the plain dialog: no owner id, no form for the active
            // form's entity, or a form model that is not an IFormDialogModel.
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId,
                    Diagram, OwnerPropertyName, out var dialogModel))
            {
                return CreateNodeDialog();
            }

            if (!(dialogModel is IFormDialogModel formDialogModel))
            {
                return CreateNodeDialog();
            }

            // containingRegionOrLaneEntityId is null when the node is not inside a block lane.
            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);
            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            // The name callback starts from an empty string, while the stereotype callback starts
            // from the stereotype name resolved for the QuantityKind type.
            formDialogModel.AddPropertyChangedAction<string>(nameof(FormStereoTypeModel.Name), NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction(nameof(FormStereoTypeModel.StereoType),StereoTypeChangedAction, stereoTypeName);
            // Lets the form build further nodes through CreateNewNode with an owner id it
            // supplies.
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            // Unlike CreateNodeDialog, the overlap check runs after the form callbacks are
            // registered.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

            formDialogModel.SetPropertyChangedActions(TmpNode);
            return dialogModel;
        }

        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            // The diagram owner is the default; a containing lane's semantic element replaces it
            // only when that id is non-null.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel containingLane = null;
            // Lanes are only looked up on BlockDiagram diagrams; other diagram types keep the
            // diagram owner and a null lane id.
            if (Diagram.EntityId.EntityTypeId == typeof(BlockDiagram).FullName)
            {
                containingLane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(this.TmpNode);
            }

            if (containingLane != null)
            {
                // Write access to the lane is validated before its ids are used.
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            semanticElementOwnerEntityId = containingLane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;
            // Returns false only when both the lane's semantic element id and the diagram owner
            // are null.
            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Nodes of other types are ignored, so the callback changes nothing for them.
            if (node is not QuantityKindNodeViewModel tmpNode)
            {
                return;
            }

            tmpNode.QuantityKind.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (node is not QuantityKindNodeViewModel tmpNode)
            {
                return;
            }

            // A stereotype name missing from the cache sets StereoTypeId to null.
            tmpNode.QuantityKind.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            // The node is built from scratch under the diagram, without the positioning or
            // bring-to-front steps that CreateTmpNode applies.
            var tmpNodeViewModel = new QuantityKindNodeViewModel();
            tmpNodeViewModel.InitNew(Diagram.EntityId, Diagram);
            tmpNodeViewModel.QuantityKind = new QuantityKindNodeQuantityKindViewModel();
            tmpNodeViewModel.QuantityKind.InitNew(semanticElementOwnerId, tmpNodeViewModel);
            // The colour lookup gets a null id when there is no active form or form context
            // stereotype.
            tmpNodeViewModel.QuantityKind.StereoTypeCustomColor = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu
                .GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);
            return tmpNodeViewModel;
        }

        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // The base dialog is shown only when the form pane could not be opened.
            var opened = PaneService.TryOpenFormPane(base.Dialog);
            if (!opened)
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
