/*
 * Places a new requirement node on requirements, use case and goal diagrams. CreateTmpNode builds
 * a temporary node that carries a fresh requirement and a stereotype colour, and
 * SetTmpNodePosition moves it to the rounded mouse position. The dialog then comes from one of two
 * paths. CreateFormNodeDialog is used when a form context, an owner id and a matching form dialog
 * are all found; it wires name and stereotype actions and a node factory into the form. Otherwise
 * CreateNodeDialog builds a plain requirement dialog. Both paths throw when the node breaks the
 * overlap constraint, and ShowDialog tries a form pane before the base dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
        "RequirementNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
    public class AddRequirementNodeStateMachine : AddNodeStateMachine<RequirementNodeViewModel>
    {
        // Fix Incorrect posisiton after creating non-empty semantic element
        private void SetNodeDialogPosition(RequirementNodeViewModel tmpNodeViewModel,
                                           RequirementNodeDialogModel dialogModel)
        {
            // Position, size and z-order are copied from the temporary node so the dialog model
            // starts where the node was placed.
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }
        
        protected override RequirementNodeViewModel CreateTmpNode()
        {
            // The new requirement is owned by the diagram's owner entity and receives the
            // temporary node as its second argument.
            var tmpNode = CreateNode();
            tmpNode.Requirement = new RequirementNodeRequirementViewModel();
            tmpNode.Requirement.InitNew(Diagram.OwnerEntityId, tmpNode);

            // When ActiveForm is null or has no context stereotype, the null-conditional yields
            // null. The colour then comes from the Requirement entity type instead of the form's
            // stereotype.
            tmpNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id):
                ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(tmpNode);
            return tmpNode;
        }

        protected override List<ViewModel> Save()
        {
            // Returns a new empty list, so this override reports no saved view models.
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Mouse coordinates are rounded to whole units, so (120.6, 40.4) becomes (121, 40).
            // The node is also set to collapsed.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private RequirementNodeDialogModel Dialog
        {
            // The base dialog cast to RequirementNodeDialogModel, or null when the base dialog is
            // of another type.
            get { return base.Dialog as RequirementNodeDialogModel; }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override ViewModel CreateNodeDialog()
        {
            // The dialog is initialised and positioned before the overlap check. An overlapping
            // position therefore throws after the dialog model exists but before it is returned.
            var dialog = ViewModelService.InitViewModel<RequirementNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialog);

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            //Check that user has right to edit if the requirement will be created in a RequirementsDiagramLane
            dialog.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<RequirementsDiagramLaneViewModel>().FirstOrDefault();

            // The lane is the first RequirementsDiagramLaneViewModel among the regions or lanes
            // that contain the temporary node. It is null when none contain it, and write access
            // is validated only when a lane was found.
            if (dialog.ContainerDiagramLane != null)
            {
                dialog.ContainerDiagramLane.ValidateSemanticElementWriteAccess();
            }

            // The temporary node is attached to the dialog's property changes. The dialog then
            // takes the node's stereotype colour and gets a writable semantic element.
            TmpNode.AttachTmpNodeToPropertyChanged(dialog);

            dialog.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

            dialog.SemanticElement.IsReadOnly = false;

            return dialog;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();
            // After the base removal, any node still lacking an EntityId is removed as well. The
            // list is materialised first, so the diagram's node collection is not changed while it
            // is being enumerated.
            var tmpNodes = Diagram.Nodes.Where(node => node.EntityId == null).ToList();
            foreach (var tmpNode in tmpNodes)
            {
                Diagram.RemoveNode(tmpNode);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Creation rights are checked for the Requirement entity type or its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement");
        }

        protected override string SemanticEntityType
        {
            // The Requirement entity type name feeds the type-based colour lookup in CreateTmpNode
            // and the stereotype-name lookup in CreateFormNodeDialog.
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override ViewModel CreateFormNodeDialog()
        {
            EntityId semanticElementOwnerEntityId;
            EntityId containingRegionOrLaneEntityId;

            // Each of three failures falls back to the plain CreateNodeDialog. The first is no
            // owner id. The second is no form found for the active form's entity id and that
            // owner. The third is a found window model that is not an IFormDialogModel.
            var success = TryGetFormContextEntityIds(out semanticElementOwnerEntityId, out containingRegionOrLaneEntityId);

            if (!success)
            {
                return CreateNodeDialog();
            }

            ViewModel foundWindowModel;

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out foundWindowModel))
            {
                return CreateNodeDialog();
            }

            var formDialog = foundWindowModel as IFormDialogModel;
            if (formDialog == null)
            {
                return CreateNodeDialog();
            }

            // The form receives the temporary node, the diagram id and the lane id. The lane id is
            // null when the node is not inside a requirements lane.
            formDialog.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            var diagramStereotypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            // Name edits default to an empty string, and StereoType edits default to the
            // stereotype name looked up for the Requirement type. Both are routed to actions that
            // update the node's requirement.
            formDialog.AddPropertyChangedAction<string>("Name",
                                                        NameChangedAction,
                                                        string.Empty);

            formDialog.AddEnumPropertyChangedAction("StereoType",
                                                    StereoTypeChangedAction,
                                                    diagramStereotypeName);

            // CreateNewNodeFunction lets the form build further requirement nodes. The overlap
            // check runs only after this wiring, so a bad position throws with the form already
            // configured.
            formDialog.CreateNewNodeFunction = CreateNewNode;
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            formDialog.SetPropertyChangedActions(TmpNode);

            return foundWindowModel;
        }

        /// <summary>
        /// Starts from the diagram owner. On a RequirementsDiagram whose temporary node lies in a
        /// RequirementsDiagramLaneViewModel L, write access to L is validated and the region id
        /// becomes L.EntityId. The owner becomes L.SemanticElementEntityId unless that is null. On
        /// other diagrams no lane is looked up. The method returns false only when the resulting
        /// owner id is null.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;
            LaneViewModel containingLane = null;

            //Check that user has right to edit if the requirement will be created in a RequirementsDiagramLane
            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                containingLane = Diagram.GetNodeContainingLane<RequirementsDiagramLaneViewModel>(TmpNode);
            }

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
            // Nodes that are not a RequirementNodeViewModel are ignored. For any other node, the
            // form's name is written straight into the requirement's RequirementName.
            var requirementNode = node as RequirementNodeViewModel;
            if (requirementNode == null)
            {
                return;
            }

            requirementNode.Requirement.RequirementName = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            var requirementNode = node as RequirementNodeViewModel;
            if (requirementNode == null)
            {
                return;
            }

            // An unknown stereotype name gives a null cache entry, so StereoTypeId is cleared
            // instead of an exception being thrown.
            requirementNode.Requirement.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            // Unlike CreateTmpNode, the requirement is owned by the id the form supplies. The
            // colour comes only from the active form's stereotype, and with no form or stereotype
            // the lookup receives null.
            var nodeViewModel = new RequirementNodeViewModel();
            nodeViewModel.InitNew(Diagram.EntityId, Diagram);

            nodeViewModel.Requirement = new RequirementNodeRequirementViewModel();
            nodeViewModel.Requirement.InitNew(semanticElementOwnerId, nodeViewModel);
            nodeViewModel.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return nodeViewModel;
        }

        /// <summary>
        /// By default we want to display a dialog after creating an empty semantic element.
        /// Requirement diagram node is opened in a pane instead of the default behaviour
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        protected override void ShowDialog(BaseAddNodeStateMachine.LeftButtonDownEventParams eventParams)
        {
            // The dialog is taken from base.Dialog rather than the typed property, so a form
            // dialog that is not a RequirementNodeDialogModel is also tried in a pane. The base
            // dialog is shown only when the pane cannot be opened.
            if (WpfViewService.PaneService.TryOpenFormPane(base.Dialog) == false)
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
