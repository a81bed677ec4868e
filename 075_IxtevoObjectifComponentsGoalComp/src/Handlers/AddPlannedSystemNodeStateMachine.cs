/*
 * Lets the user place a new planned-system node on a system context diagram. CreateTmpNode builds
 * a temporary node with a semantic model and a stereotype color, and SetTmpNodePosition moves it
 * to the rounded mouse point. The node's dialog comes from a form found for the diagram's owner
 * when one exists, or from the plain node dialog otherwise. ShowDialog tries a form pane first.
 * Form callbacks copy the entered name and stereotype onto the node's PlannedSystem, and
 * DeleteTmpNodeFromDiagram also clears every node still lacking an entity id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
    /// <summary>
    /// Ties this state machine to the diagram window model named by its full type name and to that
    /// model's PlannedSystemNodes member.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", nameof(SystemContextDiagramWindowModel.PlannedSystemNodes))]
    public class AddPlannedSystemNodeStateMachine : AddNodeStateMachine<PlannedSystemNodeViewModel>
    {
        /// <summary>
        /// The fresh semantic model is owned by the diagram's owner entity, so the name and
        /// stereotype callbacks below always find a PlannedSystem to write to.
        /// </summary>
        protected override PlannedSystemNodeViewModel CreateTmpNode()
        {
            var plannedSystemNode = CreateNode();

            plannedSystemNode.PlannedSystem = new PlannedSystemNodeSemanticViewModel();
            plannedSystemNode.PlannedSystem.InitNew(Diagram.OwnerEntityId, plannedSystemNode);

            // A context stereotype on the active form decides the color; with no active form or no
            // stereotype id, the cached color for the PlannedSystem type string is used instead.
            plannedSystemNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(plannedSystemNode);

            return plannedSystemNode;
        }

        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round rounds halves to even by default: a mouse X of 12.5 gives 12, 13.5 gives
            // 14 and 12.6 gives 13. The node is also set collapsed on every move.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        private PlannedSystemNodeDialogModel Dialog => base.Dialog as PlannedSystemNodeDialogModel;

        /// <summary>
        /// Plain fallback dialog: it takes the temporary node's position, size and z-order, is
        /// attached to the node for property changes, and shows the same stereotype color.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<PlannedSystemNodeDialogModel>(Diagram, 0, GetFilters(), null);
            SetNodeDialogPosition(TmpNode, dialogModel);

            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

            return dialogModel;
        }

        private void SetNodeDialogPosition(PlannedSystemNodeViewModel tmpNodeViewModel, PlannedSystemNodeDialogModel dialogModel)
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
            // After the base removal, any node left without an entity id is removed too. ToList
            // collects the matches first, so the removals do not change the sequence while it is
            // being enumerated.
            var brokenNodes = Diagram.Nodes
                .Where(node => node.EntityId == null)
                .ToList();

            foreach (var node in brokenNodes)
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem";

        /// <summary>
        /// Each failed step falls back to CreateNodeDialog: no owner entity, no form found, or a
        /// form that is not an IFormDialogModel.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }
            if (!_formDiagramService.TryGetFormByEntityId(
                    ActiveForm.FormEntityId,
                    semanticElementOwnerEntityId,
                    Diagram,
                    OwnerPropertyName,
                    out var viewModel))
            {
                return CreateNodeDialog();
            }

            if (!(viewModel is IFormDialogModel formViewModel))
            {
                return CreateNodeDialog();
            }

            // The region or lane id passed here is always null, because TryGetFormContextEntityIds
            // never sets it.
            formViewModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            // Name starts from an empty string, and the StereoType choice defaults to the name the
            // service resolves for the PlannedSystem type.
            formViewModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formViewModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction,
                stereoTypeName);
            formViewModel.CreateNewNodeFunction = CreateNewNode;

            formViewModel.SetPropertyChangedActions(TmpNode);

            return viewModel;
        }

        /// <summary>
        /// Returns false only when the diagram has no owner entity.
        /// </summary>
        private bool TryGetFormContextEntityIds(
            out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is PlannedSystemNodeViewModel plannedSystemNodeViewModel))
            {
                return;
            }

            plannedSystemNodeViewModel.PlannedSystem.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is PlannedSystemNodeViewModel plannedSystemNodeViewModel))
            {
                return;
            }

            // An unknown stereotype name makes the cache lookup null, and ?. then stores a null
            // StereoTypeId.
            plannedSystemNodeViewModel.PlannedSystem.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Factory handed to the form so it can create further nodes, each initialised against this
        /// diagram with a semantic model owned by the id the form supplies.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId)
        {
            var createdNode = new PlannedSystemNodeViewModel();
            createdNode.InitNew(Diagram.EntityId, Diagram);

            createdNode.PlannedSystem = new PlannedSystemNodeSemanticViewModel();
            createdNode.PlannedSystem.InitNew(semanticElementOwnerId, createdNode);

            // The id is null when there is no active form or it has no context stereotype; unlike
            // CreateTmpNode, the type-based color is not tried.
            createdNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return createdNode;
        }
        /// <summary>
        /// The base dialog display runs only when the pane service returns false for this dialog.
        /// </summary>
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
