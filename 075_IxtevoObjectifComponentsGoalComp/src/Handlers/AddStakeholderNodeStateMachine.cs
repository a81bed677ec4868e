/*
 * Adds a stakeholder node to a goal diagram, or as an additional node to a requirements diagram.
 * CreateTmpNode builds a placeholder node with a fresh semantic element and a cached stereotype
 * colour. SetTmpNodePosition places the node at the rounded mouse point. CreateFormNodeDialog
 * first tries to open a form for the active form context and otherwise falls back to
 * CreateNodeDialog. Edits made in either dialog are copied back onto TmpNode's Stakeholder,
 * through PropertyChanged handlers or through registered form actions. DeleteTmpNodeFromDiagram
 * removes every node that has no EntityId, not just TmpNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Handlers
{
	/// <summary>
	/// A state machine to manage the addition of new StakeholderNode.
	/// </summary>
	[AddNodeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel",
		"StakeholderNodes")]
	[AddNodeHandlerDiagramContext(
		"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel",
		"AdditionalNodes")]
	public class AddStakeholderNodeStateMachine : AddNodeStateMachine<StakeholderNodeViewModel>
	{
		/// <inheritdoc />
		protected override StakeholderNodeViewModel CreateTmpNode()
		{
			StakeholderNodeViewModel tmpNode = CreateNode();
			tmpNode.Stakeholder = new StakeholderNodeSemanticViewModel();
			// The new semantic element is owned by the diagram's owner entity and is linked back
			// to the temporary node.
			tmpNode.Stakeholder.InitNew(Diagram.OwnerEntityId, tmpNode);

            // Set the StereoTypeCustomColor from cache
            tmpNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            // The placeholder is brought to the front so it appears above the existing nodes.
            Diagram.BringToFront(tmpNode);
			return tmpNode;
		}

		/// <inheritdoc />
		protected override List<ViewModel> Save() => new List<ViewModel>();

		/// <inheritdoc />
		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			// The coordinates are rounded to whole units with Math.Round's default mode. For
			// example, (120.6, 45.2) becomes (121, 45), and a value of 120.5 rounds to the even
			// 120.
			TmpNode.X = Math.Round(mousePosition.X);
			TmpNode.Y = Math.Round(mousePosition.Y);
			TmpNode.IsExpanded = false;
		}

        /// <summary>
        /// Gets the Dialog property as StakeholderNodeDialogModel.
        /// </summary>
        private StakeholderNodeDialogModel Dialog => base.Dialog as StakeholderNodeDialogModel;

		/// <inheritdoc />
		protected override ViewModel CreateNodeDialog()
		{
			// The dialog is created at depth 0 with the current filters, with the diagram as its
			// parent.
			var dialogModel = ViewModelService.InitViewModel<StakeholderNodeDialogModel>(Diagram, depth: 0, GetFilters());

			// The dialog takes exactly the same position, size and z-order as the temporary node.
			SetNodeDialogPosition(TmpNode, dialogModel);

			// If the node breaks the overlap rule against the diagram's regions, no dialog is
			// returned. The exception message is a prefixed resource key.
			if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
			{
				throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
			}

			// The first lane that contains the node becomes the dialog's container. When there is
			// none, the value is null and ?. skips the write-access check.
			dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<LaneViewModel>().FirstOrDefault();
			dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();

			// Set StereoTypeCustomColor
			dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

			AttachTmpNodeToPropertyChanged(dialogModel);
			return dialogModel;
		}

        private void AttachTmpNodeToPropertyChanged(StakeholderNodeDialogModel dialogModel)
        {
            // Each Name change in the dialog is copied to TmpNode.Stakeholder. TmpNode is read
            // when the event fires, not when the handler is attached.
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(dialogModel.SemanticElement.Name))
                {
                    TmpNode.Stakeholder.Name = dialogModel.SemanticElement.Name;
                }
            };
            // StereoTypeId changes are raised by the inner Element, not by SemanticElement itself,
            // so they need a separate subscription.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(dialogModel.SemanticElement.Element.StereoTypeId))
                {
                    TmpNode.Stakeholder.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
        }

        private void SetNodeDialogPosition(StakeholderNodeViewModel tmpNodeViewModel, StakeholderNodeDialogModel dialogModel)
		{
			// Copies the node's geometry and z-order onto the dialog model.
			dialogModel.X = tmpNodeViewModel.X;
			dialogModel.Y = tmpNodeViewModel.Y;
			dialogModel.Width = tmpNodeViewModel.Width;
			dialogModel.Height = tmpNodeViewModel.Height;
			dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
		}

		/// <inheritdoc />
		protected override void DeleteTmpNodeFromDiagram()
		{
			// After the base removal, every node without an EntityId is swept out. ToList
			// snapshots the matches so that RemoveNode does not change the sequence being
			// enumerated.
			base.DeleteTmpNodeFromDiagram();

			var tmpNodes = Diagram.Nodes.Where(node => node.EntityId == null).ToList();
			foreach (var node in tmpNodes)
			{
				Diagram.RemoveNode(node);
			}
		}

		/// <inheritdoc />
		public override bool HasRightToCreateSemanticElement() => ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder", null);

		/// <inheritdoc />
		protected override string SemanticEntityType => "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder";

        /// <inheritdoc />
        protected override ViewModel CreateFormNodeDialog()
        {
            // All three conditions must hold: the context ids are found, a form is obtained for
            // the active form, and that form implements IFormDialogModel. If any fails, control
            // goes to CreateNodeDialog.
            if (TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId)
                && _formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out var createdForm)
                && createdForm is IFormDialogModel formDialogModel)
            {
                formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

                // The stereotype name derived from the entity type is given as the starting value
                // of the StereoType action. The Name action starts from an empty string.
                var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

                formDialogModel.AddPropertyChangedAction<string>(nameof(GoalEntityWrapper.Stakeholder.Name), NameChangedAction, string.Empty);
                formDialogModel.AddEnumPropertyChangedAction(nameof(GoalEntityWrapper.Stakeholder.StereoType), StereoTypeChangedAction, stereoTypeName);
                // The form calls CreateNewNode when its temporary element is saved, to put a real
                // node on the diagram.
                formDialogModel.CreateNewNodeFunction = CreateNewNode;

                // The overlap check runs only after the form view has been built. A failure throws
                // instead of returning the form.
                if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
                {
                    throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
                }

                formDialogModel.SetPropertyChangedActions(TmpNode);
                return createdForm;
            }

            return CreateNodeDialog();
        }

        /// <summary>
        /// Tries to get the semantic element owner entity id and containing region or lane entity id.
        /// </summary>
        /// <remarks>
        /// Some forms need these ids to restore.
        /// </remarks>
        /// <returns><b>True</b> if the semantic element owner entity id could be found. <b>False</b> otherwise.</returns>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            // The owner id always comes from the diagram. A containing lane is looked up only when
            // the diagram is a RequirementsDiagram, so on a goal diagram the lane id stays null.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;

            LaneViewModel containingLane = null;
            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                containingLane = Diagram.GetNodeContainingLane(TmpNode, "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramLaneViewModel");
            }

            if (containingLane != null)
            {
                // The lane's write access is validated before its id is passed on as the
                // container.
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            // The result depends only on the owner id. A missing lane does not make this return
            // false.
            return semanticElementOwnerEntityId != null;
        }

        /// <summary>
        /// Executed from form, if Name was changed.
        /// </summary>
        /// <param name="name">New value for property.</param>
        /// <param name="node">Node, that owns property.</param>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // The form may pass any node element. Anything that is not a stakeholder node is
            // ignored.
            if (!(node is StakeholderNodeViewModel stakeholderNodeViewModel))
            {
                return;
            }

            stakeholderNodeViewModel.Stakeholder.Name = name;
        }

        /// <summary>
        /// Executed from form, if StereoType was changed.
        /// </summary>
        /// <param name="stereoTypeName">StereoType name.</param>
        /// <param name="node">Node, that owns property.</param>
        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is StakeholderNodeViewModel stakeholderNodeViewModel))
            {
                return;
            }

            // The name is resolved through the stereotype cache. An unknown name leaves
            // StereoTypeId null because of the ?. operator.
            stakeholderNodeViewModel.Stakeholder.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Creates a new stakeholder node which is called with a temp semantic element in forms.
        /// Is called if the temp semantic element is saved in a form, so that a new node can be put on the diagram.
        /// </summary>
        /// <param name="semanticElementOwnerId">Owner id assigned by callee.</param>
        /// <returns>A new instance of a StakeholderNodeViewModel.</returns>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            // This builds a separate node rather than reusing TmpNode. The node belongs to the
            // diagram's EntityId, while its semantic element takes the owner id supplied by the
            // form.
            StakeholderNodeViewModel stakeholderNodeViewModel = new StakeholderNodeViewModel();
            stakeholderNodeViewModel.InitNew(Diagram.EntityId, Diagram);
            stakeholderNodeViewModel.Stakeholder = new StakeholderNodeSemanticViewModel();
            stakeholderNodeViewModel.Stakeholder.InitNew(semanticElementOwnerId, stakeholderNodeViewModel);

            // Set the StereoTypeCustomColor from cache after construction
            stakeholderNodeViewModel.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return stakeholderNodeViewModel;
        }

        /// <inheritdoc />
        protected override void ShowDialog(BaseAddNodeStateMachine.LeftButtonDownEventParams eventParams)
        {
            // The untyped base.Dialog is used so that form dialogs and plain dialogs are both
            // offered to the pane. When no pane opens, the base dialog display is used.
            if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
            {
                base.ShowDialog(eventParams);
            }
        }
	}
}
