/*
 * Runs the interaction that adds a system context rule node to a system context diagram. A
 * temporary node is created with a new SystemContextRule semantic model and a color taken from the
 * active form's stereotype or from the rule type. As the pointer moves, the node is snapped to
 * whole coordinates. Its dialog is a form for the diagram owner when one can be found and cast to
 * IFormDialogModel; otherwise the plain rule node dialog is used. The form writes name and
 * stereotype changes back to the rule, and cleanup removes any node without an entity id.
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
    /// Associates this handler with the named system context diagram window model and its
    /// SystemContextRuleNodes member.
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", nameof(SystemContextDiagramWindowModel.SystemContextRuleNodes))]
    public class AddSystemContextRuleNodeStateMachine : AddNodeStateMachine<SystemContextRuleNodeViewModel>
    {
        /// <summary>
        /// The new SystemContextRule is owned by the diagram's owner entity and linked back to the
        /// node, giving the form callbacks a target for name and stereotype.
        /// </summary>
        protected override SystemContextRuleNodeViewModel CreateTmpNode()
        {
            var systemContextRuleNode = CreateNode();

            systemContextRuleNode.SystemContextRule = new SystemContextRuleNodeSemanticViewModel();
            systemContextRuleNode.SystemContextRule.InitNew(Diagram.OwnerEntityId, systemContextRuleNode);

            // A context stereotype on the active form wins; when the form or its stereotype id is
            // null, the color cached for the SystemContextRule type is used.
            systemContextRuleNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(systemContextRuleNode);

            return systemContextRuleNode;
        }

        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // With Math.Round's default ties-to-even rule, a pointer at (3.5, 4.5) places the node
            // at (4, 4). The node is also set collapsed on each move.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Null whenever the base dialog is not a SystemContextRuleNodeDialogModel.
        /// </summary>
        private SystemContextRuleNodeDialogModel Dialog => base.Dialog as SystemContextRuleNodeDialogModel;

        /// <summary>
        /// This is also the fallback for every failure path in CreateFormNodeDialog. It copies the
        /// node's geometry and z-order and its stereotype color.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<SystemContextRuleNodeDialogModel>(Diagram, 0, GetFilters(), null);
            SetNodeDialogPosition(TmpNode, dialogModel);

            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

            return dialogModel;
        }

        private void SetNodeDialogPosition(SystemContextRuleNodeViewModel tmpNodeViewModel, SystemContextRuleNodeDialogModel dialogModel)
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
            // Nodes still lacking an entity id are collected with ToList first, so the following
            // removals do not alter the sequence being enumerated.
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
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule";

        /// <summary>
        /// Falls back to CreateNodeDialog when the diagram has no owner, when no form is found for
        /// the active form's id, or when the form is not an IFormDialogModel.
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

            // Receives the temporary node, the diagram's own entity id and a region or lane id
            // that is always null here.
            formViewModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            // The empty string is the Name starting value, and the StereoType default is the
            // stereotype name the service maps from the SystemContextRule type.
            formViewModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formViewModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction,
                stereoTypeName);
            formViewModel.CreateNewNodeFunction = CreateNewNode;

            formViewModel.SetPropertyChangedActions(TmpNode);

            return viewModel;
        }

        private bool TryGetFormContextEntityIds(
            out EntityId semanticElementOwnerEntityId,
            out EntityId containingRegionOrLaneEntityId)
        {
            // The owner id drives the result: null gives false and sends the caller to the plain
            // dialog.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            return semanticElementOwnerEntityId != null;
        }

        /// <summary>
        /// Non-rule nodes are ignored, so only a SystemContextRuleNodeViewModel gets its rule
        /// renamed.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is SystemContextRuleNodeViewModel systemContextRuleNodeViewModel))
            {
                return;
            }

            systemContextRuleNodeViewModel.SystemContextRule.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is SystemContextRuleNodeViewModel systemContextRuleNodeViewModel))
            {
                return;
            }

            // A stereotype name missing from the cache stores null as StereoTypeId.
            systemContextRuleNodeViewModel.SystemContextRule.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Form-side factory: each created node is initialised against this diagram, and its rule
        /// is owned by the supplied id.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId)
        {
            var createdNode = new SystemContextRuleNodeViewModel();
            createdNode.InitNew(Diagram.EntityId, Diagram);

            createdNode.SystemContextRule = new SystemContextRuleNodeSemanticViewModel();
            createdNode.SystemContextRule.InitNew(semanticElementOwnerId, createdNode);

            // The id is null without an active form or a context stereotype, and no type-based
            // color is tried here.
            createdNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return createdNode;
        }
        /// <summary>
        /// The form pane is tried first, and base.ShowDialog runs only when TryOpenFormPane returns
        /// false.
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
