/*
 * Lets the user place a new use case node on a use case diagram. On that diagram, CreateTmpNode
 * builds an expanded placeholder with a fresh use case element, coloured by stereotype. Its
 * position then follows the mouse. The use case details are entered either in a workspace form
 * pane or, as a fallback, in the use case node dialog, with the form's name and stereotype fields
 * written back to the use case through the callbacks here.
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

    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", nameof(UseCaseDiagramWindowModel.UseCaseNodes))]
    public class AddUseCaseDiagramUseCaseNodeStateMachine : AddNodeStateMachine<UseCaseDiagramUseCaseNodeViewModel>
    {
        /// <summary>
        /// Copies geometry, z-order and the expanded state so the dialog matches the placeholder.
        /// </summary>
        private void SetNodeDialogPosition(UseCaseDiagramUseCaseNodeViewModel tmpNodeViewModel, UseCaseNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
            dialogModel.IsExpanded = tmpNodeViewModel.IsExpanded;
        }

        protected override UseCaseDiagramUseCaseNodeViewModel CreateTmpNode()
        {
            var nodeViewModel = CreateNode();

            // A use case element, expanded state, colour and z-order are set only on a
            // UseCaseDiagramWindowModel; on any other diagram the bare node from CreateNode is
            // returned with UseCase left unset.
            if (Diagram is UseCaseDiagramWindowModel)
            {
                nodeViewModel.UseCase = new UseCaseNodeUseCaseViewModel();
                nodeViewModel.IsExpanded = true;
                nodeViewModel.UseCase.InitNew(Diagram.OwnerEntityId, nodeViewModel);

                // Uses the active form's stereotype colour when there is one, otherwise the colour
                // of the IUseCase type.
                nodeViewModel.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                    ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                    : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType );

                Diagram.BringToFront(nodeViewModel);
            }
            return (nodeViewModel) ;
        }

        protected override List<ViewModel> Save() =>
            new List<ViewModel>();

        /// <summary>
        /// Math.Round uses banker's rounding, so 40.5 becomes 40 and 40.51 becomes 41. Use case
        /// nodes are kept expanded while being placed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = true;
        }

        /// <summary>
        /// Cast view of the base dialog; it is null when the base dialog is not a
        /// UseCaseNodeDialogModel.
        /// </summary>
        new private UseCaseNodeDialogModel Dialog => base.Dialog as UseCaseNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<UseCaseNodeDialogModel>(Diagram, filters: GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);
            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;
            // The dialog's semantic element is made editable so the new use case can be filled in.
            dialogModel.SemanticElement.IsReadOnly = false;
            return dialogModel;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();

            // ToList snapshots the nodes that still lack an EntityId after the base removal, so
            // removing them does not change Nodes while it is being enumerated.
            foreach (var node in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
            => ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", null);

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";

        /// <summary>
        /// Each failed step falls back to CreateNodeDialog: no diagram owner, no form found, or a
        /// form that is not an IFormDialogModel.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if(!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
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

            // The stereotype field's default is the stereotype name of the IUseCase type. Both
            // callbacks and the factory are set before SetPropertyChangedActions receives the
            // placeholder.
            string stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            formDialogModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;
            formDialogModel.SetPropertyChangedActions(TmpNode);
            return dialogFormItem;
        }

        /// <summary>
        /// Returns false only when the diagram has no owner entity. The region or lane id is always
        /// null for use case nodes.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            return semanticElementOwnerEntityId != null;

        }

        /// <summary>
        /// Nodes of other types are ignored; for a use case node, the form's name becomes
        /// UseCaseName.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is UseCaseDiagramUseCaseNodeViewModel typeCastNode))
            {
                return;
            }
            typeCastNode.UseCase.UseCaseName = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is UseCaseDiagramUseCaseNodeViewModel typeCastNode))
            {
                return;
            }

            // A stereotype name missing from the cache clears StereoTypeId to null.
            typeCastNode.UseCase.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Unlike CreateTmpNode, this sets a use case element on any diagram and owns it by the
        /// given id. Its colour comes only from the active form's stereotype id, with null when
        /// there is no form.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var nodeViewModel = new UseCaseDiagramUseCaseNodeViewModel();
            nodeViewModel.InitNew(Diagram.EntityId, Diagram);
            nodeViewModel.UseCase = new UseCaseNodeUseCaseViewModel();
            nodeViewModel.UseCase.InitNew(semanticElementOwnerId, nodeViewModel);

            nodeViewModel.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return nodeViewModel;
        }

        /// <summary>
        /// Opens base.Dialog in a form pane when possible, and only otherwise shows the standard
        /// dialog.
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
