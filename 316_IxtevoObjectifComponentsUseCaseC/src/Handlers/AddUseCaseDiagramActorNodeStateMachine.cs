/*
 * Lets the user place a new actor node on a use case diagram or in the additional nodes of a
 * system context diagram. CreateTmpNode builds a collapsed placeholder node with a fresh actor
 * element, coloured by stereotype. SetTmpNodePosition moves the placeholder with the mouse. The
 * details are then taken either in a workspace form pane or, as a fallback, in the actor node
 * dialog. When a form is used, its name and stereotype fields are bound back to the actor through
 * the change callbacks here.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    using global::Ixtevo.RiaFramework.RiaDiagram;
    using global::Ixtevo.RiaFramework.RiaDiagram.Handler;
    using global::Ixtevo.RiaFramework.RiaViewData;
    using global::Ixtevo.RiaFramework.RiaViewModel;
    using global::Ixtevo.RiaFramework.RiaViewModel.Handler;
    using global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", nameof(UseCaseDiagramWindowModel.ActorNodes))]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    public class AddUseCaseDiagramActorNodeStateMachine : AddNodeStateMachine<UseCaseDiagramActorNodeViewModel>
    {
        /// <summary>
        /// Copies the placeholder's geometry and z-order into the dialog.
        /// </summary>
        private void SetNodeDialogPosition(UseCaseDiagramActorNodeViewModel tmpNodeViewModel, ActorNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// The new actor is owned by the diagram's owner entity. Its colour comes from the active
        /// form's stereotype when there is one, otherwise from the IActor type.
        /// </summary>
        protected override UseCaseDiagramActorNodeViewModel CreateTmpNode()
        {
            var nodeViewModel = CreateNode();
            nodeViewModel.Actor = new ActorNodeActorViewModel();
            nodeViewModel.Actor.InitNew(Diagram.OwnerEntityId, nodeViewModel);

            nodeViewModel.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType );

            Diagram.BringToFront(nodeViewModel);

            return (nodeViewModel) ;
        }

        protected override List<ViewModel> Save() =>
            new List<ViewModel>();

        /// <summary>
        /// Math.Round uses banker's rounding by default, so 12.6 becomes 13 but 12.5 becomes 12.
        /// Actor nodes stay collapsed while being placed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Hides the base Dialog with a cast view; it is null when the base dialog is not an
        /// ActorNodeDialogModel, such as a form dialog.
        /// </summary>
        new private ActorNodeDialogModel Dialog => base.Dialog as ActorNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            // The placeholder is attached to the dialog's property changes, and its colour is
            // copied so the dialog matches the node.
            var dialogModel = ViewModelService.InitViewModel<ActorNodeDialogModel>(Diagram, filters: GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);
            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;
            return dialogModel;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();

            // After the base removal, every remaining node without an EntityId is also removed.
            // ToList takes a snapshot first so the Nodes collection is not changed while it is
            // being enumerated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
            => ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IActor", null);

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor";

        /// <summary>
        /// Falls back to the plain node dialog in three cases: the diagram has no owner, no form is
        /// found for the active form, or the form is not an IFormDialogModel.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out ViewModel dialogFormItem))
            {
                return CreateNodeDialog();
            }

            if (!(dialogFormItem is IFormDialogModel formDialogModel))
            {
                return CreateNodeDialog();
            }

            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            string stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            // The name and stereotype callbacks and the new-node factory are registered before
            // SetPropertyChangedActions is called with the placeholder. The stereotype field
            // starts from the stereotype name of the IActor type.
            formDialogModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;
            formDialogModel.SetPropertyChangedActions(TmpNode);
            return dialogFormItem;
        }

        /// <summary>
        /// The owner is the diagram's owner entity, and the region or lane id is always null here.
        /// It returns false only when the diagram has no owner.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is UseCaseDiagramActorNodeViewModel typeCastNode))
            {
                return;
            }

            typeCastNode.Actor.ActorName = name;
        }

        /// <summary>
        /// If the stereotype name is not in the cache, StereoTypeId becomes null.
        /// </summary>
        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is UseCaseDiagramActorNodeViewModel typeCastNode))
            {
                return;
            }

            typeCastNode.Actor.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Builds a node from scratch rather than through CreateNode. The actor is owned by the
        /// given id, not the diagram owner. Its colour is looked up only by the active form's
        /// stereotype id, with null when there is no form, so there is no fallback to the type
        /// colour as in CreateTmpNode.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var nodeViewModel = new UseCaseDiagramActorNodeViewModel();
            nodeViewModel.InitNew(Diagram.EntityId, Diagram);
            nodeViewModel.Actor = new ActorNodeActorViewModel();
            nodeViewModel.Actor.InitNew(semanticElementOwnerId, nodeViewModel);

            nodeViewModel.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return nodeViewModel;
        }

        /// <summary>
        /// base.Dialog is passed rather than the hiding property, so form dialogs also reach the
        /// pane. The standard dialog is shown only when no form pane opens.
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
