/*
 * Adds a value-type node to a block diagram through an interactive state machine. CreateTmpNode
 * builds a preview node whose value type carries a stereotype colour, and SetTmpNodePosition
 * places it at the rounded mouse point. CreateFormNodeDialog opens a form-based dialog when the
 * form context resolves; otherwise it falls back to CreateNodeDialog. ShowDialog then tries to
 * open that dialog in a form pane before using the base dialog. Save inserts the node from the
 * dialog, and DeleteTmpNodeFromDiagram removes every node that still has no EntityId. All of these
 * steps share the base's TmpNode, Diagram and Dialog.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Forms;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "ValueTypeNodes")]
    public class AddBlockValueTypeNodeStateMachine : AddNodeStateMachine<BlockValueTypeNodeViewModel>
    {
        /// <summary>
        /// The value type's owner is the diagram's OwnerEntityId. That differs from CreateNewNode,
        /// which receives the owner from the form.
        /// </summary>
        protected override BlockValueTypeNodeViewModel CreateTmpNode()
        {
            var tmpNode = base.CreateNode();
            tmpNode.ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
            tmpNode.ValueType.InitNew(Diagram.OwnerEntityId, tmpNode);
            // The colour comes from the form's stereotype only when an active form exists and has
            // a FormContextStereoTypeId. With no active form, or a null id, the lookup uses the
            // SemanticEntityType name instead.
            tmpNode.ValueType.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null ? CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                                                                                                 : CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);
            // Raises the preview node above the existing diagram nodes.
            Diagram.BringToFront(tmpNode);
            return tmpNode;
        }

        /// <summary>
        /// Always returns a one-element list holding whatever InsertViewModelAndQueryResult returns
        /// for the diagram, the typed Dialog and OwnerPropertyName.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            var viewModels = new List<ViewModel>();
            var result = ViewModelService.InsertViewModelAndQueryResult<BlockValueTypeNodeViewModel>(Diagram, Dialog, OwnerPropertyName);

            viewModels.Add(result);
            return viewModels;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round uses banker's rounding by default. For example, (12.6, 40.2) becomes (13,
            // 40), and 2.5 becomes 2, not 3.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// The as-cast yields null whenever the base dialog is some other type, for example a form
        /// model returned by CreateFormNodeDialog.
        /// </summary>
        private BlockValueTypeNodeDialogModel Dialog => base.Dialog as BlockValueTypeNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<BlockValueTypeNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);

            // The overlap check runs after the dialog model is built but before the lane lookup.
            // If the node overlaps a region, the exception carries a message key and no dialog is
            // returned.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            // Takes the first block lane among the regions or lanes containing the node. If there
            // is none, the value is null and the write-access check below is skipped.
            dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();
            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.ValueType.StereoTypeCustomColor;
            return dialogModel;
        }

        private void SetNodeDialogPosition(BlockValueTypeNodeViewModel tmpNodeViewModel, BlockValueTypeNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// After the base cleanup, removes every other node still lacking an EntityId, meaning
        /// nodes that were never saved. ToList takes a snapshot, so RemoveNode does not alter the
        /// sequence being enumerated.
        /// </summary>
        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();

            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType");
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType";

        /// <summary>
        /// Returns CreateNodeDialog in three cases: no owner id can be resolved, no form is found,
        /// or the form is not an IFormDialogModel. Otherwise the form is wired to TmpNode before it
        /// is returned.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out var semanticElementViewModel))
            {
                return CreateNodeDialog();
            }

            if (semanticElementViewModel is not IFormDialogModel formDialogModel)
            {
                return CreateNodeDialog();
            }

            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);
            var nodeTypeNameByForm = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            // Name edits in the form are routed to NameChangedAction with an empty string as the
            // third argument. Stereotype edits go to StereoTypeChangedAction with the stereotype
            // name derived from SemanticEntityType.
            formDialogModel.AddPropertyChangedAction<string>(nameof(FormStereoTypeModel.Name), NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction(nameof(FormStereoTypeModel.StereoType), StereoTypeChangedAction, nodeTypeNameByForm);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            // The overlap check runs only after the form has been wired. A failure still throws,
            // so the form is not returned.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            formDialogModel.SetPropertyChangedActions(TmpNode);

            return semanticElementViewModel;
        }

        /// <summary>
        /// The owner defaults to the diagram owner, and a containing lane is looked up only on a
        /// BlockDiagram. For example, on any other diagram type the container stays null and the
        /// owner stays Diagram.OwnerEntityId. Returns false only if the resulting owner id is null.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel parentLane = null;
            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                parentLane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(TmpNode);
            }
            if (parentLane != null)
            {
                parentLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = parentLane.EntityId;
            }

            // A lane whose SemanticElementEntityId is null leaves the diagram owner in place.
            semanticElementOwnerEntityId = parentLane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;
            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (node is not BlockValueTypeNodeViewModel blockValueTypeNodeViewModel)
            {
                return;
            }
            blockValueTypeNodeViewModel.ValueType.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (node is not BlockValueTypeNodeViewModel blockValueTypeNodeViewModel)
            {
                return;
            }
            // An unknown stereotype name yields a null StereoTypeId because of the ?. operator.
            blockValueTypeNodeViewModel.ValueType.StereoTypeId = WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Builds a node directly rather than through base.CreateNode. The node is initialized
        /// against the diagram's EntityId, and its value type is owned by the id the form supplies.
        /// Without an active form, a null stereotype id is passed to the colour lookup.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var tmpNode = new BlockValueTypeNodeViewModel();
            tmpNode.InitNew(Diagram.EntityId, Diagram);
            tmpNode.ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
            tmpNode.ValueType.InitNew(semanticElementOwnerId, tmpNode);
            tmpNode.ValueType.StereoTypeCustomColor = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);
            return tmpNode;
        }

        protected override void ShowDialog(BaseAddNodeStateMachine.LeftButtonDownEventParams eventParams)
        {
            // Falls back to the base dialog only when TryOpenFormPane returns false.
            if (!CoreComponent.CoreViewServices.WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
            {
                // fall back to legacy dialog
                base.ShowDialog(eventParams);
            }
        }
    }
}
