/*
 * Handles adding a system context element node to a system context diagram. CreateTmpNode makes a
 * temporary node carrying a new SystemContextElement semantic model and a stereotype color.
 * SetTmpNodePosition snaps the node to the rounded pointer position. CreateFormNodeDialog builds a
 * form-based dialog from the diagram owner's form when it can, and otherwise falls back to
 * CreateNodeDialog. The form's Name and StereoType callbacks write into the node's semantic model.
 * Removing the temporary node also sweeps out every diagram node whose entity id is null.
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
    /// Registers this state machine for the diagram window model named by its full type name and
    /// for its SystemContextElementNodes member.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", nameof(SystemContextDiagramWindowModel.SystemContextElementNodes))]
    public class AddSystemContextElementNodeStateMachine : AddNodeStateMachine<SystemContextElementNodeViewModel>
    {
        /// <summary>
        /// The semantic model is created here, owned by the diagram's owner entity, so that later
        /// name and stereotype callbacks have a SystemContextElement to update.
        /// </summary>
        protected override SystemContextElementNodeViewModel CreateTmpNode()
        {
            var systemContextElementNode = CreateNode();

            systemContextElementNode.SystemContextElement = new SystemContextElementNodeSemanticViewModel();
            systemContextElementNode.SystemContextElement.InitNew(Diagram.OwnerEntityId, systemContextElementNode);

            // The color comes from the active form's context stereotype when there is one;
            // otherwise it is looked up by the SystemContextElement type string.
            systemContextElementNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(systemContextElementNode);

            return systemContextElementNode;
        }

        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Coordinates are rounded to whole numbers with ties to even: 7.5 becomes 8, 8.5
            // becomes 8 and 8.4 becomes 8. The node is forced collapsed each time.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Yields null whenever the base dialog is of another type.
        /// </summary>
        private SystemContextElementNodeDialogModel Dialog => base.Dialog as SystemContextElementNodeDialogModel;

        /// <summary>
        /// The non-form dialog mirrors the temporary node's X, Y, size and z-order, is attached to
        /// the node's property changes, and copies its stereotype color.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<SystemContextElementNodeDialogModel>(Diagram, 0, GetFilters(), null);
            SetNodeDialogPosition(TmpNode, dialogModel);

            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

            return dialogModel;
        }

        private void SetNodeDialogPosition(SystemContextElementNodeViewModel tmpNodeViewModel, SystemContextElementNodeDialogModel dialogModel)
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
            // Every node without an entity id is gathered into a list before any removal, because
            // removing while the lazy Where is still enumerating would change the sequence under
            // it.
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
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement";

        /// <summary>
        /// There are three fallbacks to CreateNodeDialog: the diagram has no owner entity, the form
        /// lookup fails, or the result is not an IFormDialogModel.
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

            // containingRegionOrLaneEntityId is always null at this point, since
            // TryGetFormContextEntityIds only ever assigns null to it.
            formViewModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            // The Name action starts from an empty string, and the StereoType default is the
            // stereotype name resolved for SystemContextElement.
            formViewModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formViewModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction,
                stereoTypeName);
            // Lets the form create further nodes through CreateNewNode; the property-changed
            // actions are set for the temporary node only after everything is registered.
            formViewModel.CreateNewNodeFunction = CreateNewNode;

            formViewModel.SetPropertyChangedActions(TmpNode);

            return viewModel;
        }

        /// <summary>
        /// Succeeds exactly when the diagram has an owner entity id, which becomes the owner of the
        /// semantic element.
        /// </summary>
        private bool TryGetFormContextEntityIds(
            out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            return semanticElementOwnerEntityId != null;
        }

        /// <summary>
        /// Callbacks ignore nodes that are not SystemContextElementNodeViewModel instances.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is SystemContextElementNodeViewModel systemContextElementNodeViewModel))
            {
                return;
            }

            systemContextElementNodeViewModel.SystemContextElement.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is SystemContextElementNodeViewModel systemContextElementNodeViewModel))
            {
                return;
            }

            // When the stereotype name is not in the cache, the lookup is null and so is the
            // stored StereoTypeId.
            systemContextElementNodeViewModel.SystemContextElement.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Builds a node for the form with a semantic model owned by the caller's id rather than
        /// the diagram owner's.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId)
        {
            var createdNode = new SystemContextElementNodeViewModel();
            createdNode.InitNew(Diagram.EntityId, Diagram);

            createdNode.SystemContextElement = new SystemContextElementNodeSemanticViewModel();
            createdNode.SystemContextElement.InitNew(semanticElementOwnerId, createdNode);

            // Uses only the form's stereotype id, which is null without an active form or a
            // context stereotype.
            createdNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return createdNode;
        }
        /// <summary>
        /// Prefers a form pane for the dialog and falls back to the base display when
        /// TryOpenFormPane returns false.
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
