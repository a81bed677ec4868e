/*
 * Handles the interactive creation of a unit node on a block diagram. A temporary unit node
 * follows the rounded mouse position, and a dialog gathers its data, either a form pane or the
 * plain unit dialog. Save inserts the dialog's result through ViewModelService. The form path
 * falls back to CreateNodeDialog whenever owner resolution, form lookup or the IFormDialogModel
 * check fails, and both paths reject a node that overlaps a diagram region. Name and stereotype
 * edits made in a form flow back to the temporary node's Unit wrapper through registered
 * callbacks.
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
    /// Registers the handler for the UnitNodes collection of the block diagram window model named
    /// in the attribute.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel",nameof(BlockDiagramWindowModel.UnitNodes))]
    public class AddUnitNodeStateMachine : AddNodeStateMachine<UnitNodeViewModel>
    {
        protected override UnitNodeViewModel CreateTmpNode()
        {
            var tmpNodeViewModel = base.CreateNode();
            tmpNodeViewModel.Unit = new UnitNodeUnitViewModel();
            // The diagram's owner entity owns the new Unit here; the form path may later pick a
            // lane owner instead.
            tmpNodeViewModel.Unit.InitNew(base.Diagram.OwnerEntityId, tmpNodeViewModel);

            // Uses the active form's context stereotype colour if set, otherwise the colour cached
            // for the Unit type name.
            tmpNodeViewModel.Unit.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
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
            // Reads from the typed Dialog property below and wraps the single inserted view model
            // in a list.
            var result = ViewModelService.InsertViewModelAndQueryResult<UnitNodeViewModel>(Diagram, Dialog, OwnerPropertyName, 0);
            changedElements.Add(result);
            return changedElements;
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round rounds halves to even, so 40.5 gives 40 and 41.5 gives 42.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        private UnitNodeDialogModel Dialog
        {
            // Null whenever the base dialog is not a UnitNodeDialogModel, such as a form model.
            get { return base.Dialog as UnitNodeDialogModel; }
        }

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<UnitNodeDialogModel>(base.Diagram, 0, this.GetFilters());

            this.SetNodeDialogPosition(this.TmpNode, dialogModel);

            // The geometry is copied first, but this overlap check throws before the lane lookup
            // and the property-changed attachment.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList())) throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

            // The first containing block lane, or null; any lane found must pass the write-access
            // check on the next line.
            dialogModel.ContainerDiagramLane = this.Diagram.GetNodeContainingRegionOrLane(this.TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();
            this.TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.Unit.StereoTypeCustomColor;
            return dialogModel;
        }

        private void SetNodeDialogPosition(UnitNodeViewModel tmpNodeViewModel, UnitNodeDialogModel dialogModel)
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

            // Clears every node lacking an EntityId after the base removal; the ToList copy keeps
            // RemoveNode from altering the sequence being iterated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeof(Unit).FullName);
        }
        protected override string SemanticEntityType => typeof(Unit).FullName;

        protected override ViewModel CreateFormNodeDialog()
        {
            // Falls back to the plain dialog at three points: owner resolution fails, no form is
            // found, or the form is not an IFormDialogModel.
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

            // The lane id passed here is null when TryGetFormContextEntityIds found no block lane.
            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);
            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            // The initial values are an empty name and the stereotype name resolved for the Unit
            // type.
            formDialogModel.AddPropertyChangedAction<string>(nameof(FormStereoTypeModel.Name), NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction(nameof(FormStereoTypeModel.StereoType),StereoTypeChangedAction, stereoTypeName);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            // This overlap check runs only after the form has been fully wired.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

            formDialogModel.SetPropertyChangedActions(TmpNode);
            return dialogModel;
        }

        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            // The diagram owner is used unless a containing block lane supplies a non-null
            // semantic element id.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel containingLane = null;
            // The lane lookup happens only for BlockDiagram diagrams.
            if (Diagram.EntityId.EntityTypeId == typeof(BlockDiagram).FullName)
            {
                containingLane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(this.TmpNode);
            }

            if (containingLane != null)
            {
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            semanticElementOwnerEntityId = containingLane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;
            // False only when no owner id could be found from either the lane or the diagram.
            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Only unit nodes are updated; any other node is left unchanged.
            if (node is not UnitNodeViewModel tmpNode)
            {
                return;
            }

            tmpNode.Unit.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (node is not UnitNodeViewModel tmpNode)
            {
                return;
            }

            // An unknown stereotype name clears StereoTypeId to null.
            tmpNode.Unit.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            // A fresh unit node for the form, created without the position or z-order handling
            // that CreateTmpNode does.
            var tmpNodeViewModel = new UnitNodeViewModel();
            tmpNodeViewModel.InitNew(Diagram.EntityId, Diagram);
            tmpNodeViewModel.Unit = new UnitNodeUnitViewModel();
            tmpNodeViewModel.Unit.InitNew(semanticElementOwnerId, tmpNodeViewModel);
            // A null stereotype id is passed when there is no active form context stereotype.
            tmpNodeViewModel.Unit.StereoTypeCustomColor = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu
                .GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);
            return tmpNodeViewModel;
        }

        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // Falls back to the base dialog only if the form pane does not open.
            var opened = PaneService.TryOpenFormPane(base.Dialog);
            if (!opened)
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
