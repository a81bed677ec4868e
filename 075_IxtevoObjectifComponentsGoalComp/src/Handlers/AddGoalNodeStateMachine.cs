/*
 * Drives interactive creation of a new goal node on a goal diagram, registered for the
 * GoalDiagramWindowModel.GoalNodes collection. The base state machine has CreateTmpNode build a
 * placeholder node holding a fresh Goal semantic view model owned by the diagram's owner entity.
 * The node is positioned at rounded mouse coordinates, and either a GoalNodeDialogModel laid over
 * it or a form dialog is opened. On the form path, name and stereotype edits are routed back into
 * the placeholder's Goal, and CreateNewNode is handed to the form for building further nodes. On
 * removal, any diagram node still lacking an entity id is also discarded.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagram.Handler;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Handler;

	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", nameof(GoalDiagramWindowModel.GoalNodes))]
    public class AddGoalNodeStateMachine : AddNodeStateMachine<GoalNodeViewModel>
    {
        /// <summary>
        /// The placeholder's Goal is created with InitNew and owned by Diagram.OwnerEntityId, with
        /// the node as its parent view model.
        /// </summary>
        protected override GoalNodeViewModel CreateTmpNode()
        {
            GoalNodeViewModel newTmpNode = base.CreateNode();
            newTmpNode.Goal = new GoalNodeSemanticViewModel();
            newTmpNode.Goal.InitNew(this.Diagram.OwnerEntityId, parentViewModel: newTmpNode);

            // When ActiveForm is null the ?. makes the comparison null != null, which is false, so
            // the color falls back to the one cached for the Goal entity type.
            newTmpNode.StereoTypeCustomColor = this.ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(this.ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(this.SemanticEntityType);

            this.Diagram.BringToFront(newTmpNode);

            return newTmpNode;
        }

        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Coordinates are rounded with Math.Round's default midpoint-to-even rule. For example, a
        /// mouse at (120.6, 44.5) puts the node at (121, 44). The node is also collapsed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            this.TmpNode.X = Math.Round(mousePosition.X);
            this.TmpNode.Y = Math.Round(mousePosition.Y);
            this.TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Typed view of the base dialog; null whenever the base dialog is not a
        /// GoalNodeDialogModel, for example a form dialog.
        /// </summary>
        private GoalNodeDialogModel Dialog
        {
            get
            {
                return base.Dialog as GoalNodeDialogModel;
            }
        }

        /// <summary>
        /// The dialog is initialised against the diagram with the state machine's filters. It is
        /// laid over the placeholder node, and the node subscribes to the dialog's property changes
        /// so edits show on the node. The dialog also takes the node's stereotype color.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            GoalNodeDialogModel createdDialog =
                ViewModelService.InitViewModel<GoalNodeDialogModel>(this.Diagram, filters: GetFilters());
            this.SetNodeDialogPosition(this.TmpNode, createdDialog);
            this.TmpNode.AttachTmpNodeToPropertyChanged(createdDialog);

            createdDialog.StereoTypeCustomColor = this.TmpNode.StereoTypeCustomColor;

            return createdDialog;
        }

        /// <summary>
        /// Copies position, size and z-order so the dialog exactly covers the placeholder node.
        /// </summary>
        private void SetNodeDialogPosition(GoalNodeViewModel tmpNodeViewModel, GoalNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }



        /// <summary>
        /// After the base removal, every node whose EntityId is still null is removed as well. The
        /// ToList snapshot is required because RemoveNode changes the Nodes collection while it is
        /// being walked.
        /// </summary>
        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();

            foreach (var node in this.Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                this.Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                this.SemanticEntityType);
        }

        protected override string SemanticEntityType
        {
            get
            {
                return "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
            }
        }



        /// <summary>
        /// Falls back to the plain node dialog in three cases: the diagram has no owner entity, no
        /// form is found for the active form's entity, or the found dialog is not an
        /// IFormDialogModel.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            EntityId ownerEntityId,
                regionOrLaneEntityId;
            if (!this.TryGetFormContextEntityIds(out ownerEntityId, out regionOrLaneEntityId))
            {
                return this.CreateNodeDialog();
            }

            ViewModel dialog;
            if (!_formDiagramService.TryGetFormByEntityId(this.ActiveForm.FormEntityId, ownerEntityId, this.Diagram, this.OwnerPropertyName, out dialog))
            {
                return this.CreateNodeDialog();
            }

            var formModel = dialog as IFormDialogModel;
            if (formModel == null)
            {
                return this.CreateNodeDialog();
            }
            // regionOrLaneEntityId is always null here, because TryGetFormContextEntityIds never
            // sets it.
            formModel.GetFormNodeView(this.TmpNode, this.Diagram.EntityId, regionOrLaneEntityId);

            var nodeStereoTypeName =
                _formDiagramService.GetStereoTypeNameByFullTypeName(this.SemanticEntityType);

            // Name edits default to an empty string; StereoType edits default to the Goal type's
            // stereotype name. These actions are registered before SetPropertyChangedActions binds
            // them to the placeholder node.
            formModel.AddPropertyChangedAction<string>(
                "Name", this.NameChangedAction, String.Empty);
            formModel.AddEnumPropertyChangedAction(
                "StereoType", this.StereoTypeChangedAction, nodeStereoTypeName);

            formModel.CreateNewNodeFunction = this.CreateNewNode;

            formModel.SetPropertyChangedActions(this.TmpNode);

            return dialog;
        }


        /// <summary>
        /// Returns false only when the diagram has no owner entity.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = this.Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            if (semanticElementOwnerEntityId == null)
                return false;

            return true;
        }

        /// <summary>
        /// Ignores any node that is not a GoalNodeViewModel.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            var goalNodeViewModel = node as GoalNodeViewModel;
            if (goalNodeViewModel == null)
            {
                return;
            }
            goalNodeViewModel.Goal.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            var goalNodeViewModel = node as GoalNodeViewModel;
            if (goalNodeViewModel == null)
            {
                return;
            }
            // A stereotype name that is not in the cache gives null through the ?., which clears
            // the Goal's StereoTypeId.
            goalNodeViewModel.Goal.StereoTypeId = Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Unlike CreateTmpNode, this uses the owner id passed in by the form, initialises the node
        /// against the diagram, and does not bring it to front. Its color comes only from the
        /// active form's stereotype id, with no fallback to the Goal entity type.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            GoalNodeViewModel newTmpNode = new GoalNodeViewModel();
            newTmpNode.InitNew(this.Diagram.EntityId, this.Diagram);
            newTmpNode.Goal = new GoalNodeSemanticViewModel();
            newTmpNode.Goal.InitNew(semanticElementOwnerId, parentViewModel: newTmpNode);

            newTmpNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(this.ActiveForm?.FormContextStereoTypeId?.Id);

            return newTmpNode;
        }

        /// <summary>
        /// Opens the dialog in a form pane when possible; the base display is used only when
        /// TryOpenFormPane returns false.
        /// </summary>
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
                base.ShowDialog(eventParams);
        }
    }
}
