/*
 * Creates signal nodes on the block diagram through either a plain dialog or a form. A temporary
 * signal node follows the mouse. Its stereotype color comes from the active form's stereotype, or
 * from the signal type when no form stereotype is set. CreateFormNodeDialog looks up a form for
 * the owner element and falls back to CreateNodeDialog whenever a lookup step fails. Either dialog
 * takes the node's position and is checked for free space before it is returned. ShowDialog
 * prefers a form pane, and Save inserts the dialog model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Forms;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
	[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "SignalNodes")]
	public class AddSignalNodeStateMachine : AddNodeStateMachine<SignalNodeViewModel>
	{
		/// <summary>
		///     This node is attach later to the diagram, it's only for setting the initial position.
		///     At the end of the initial position recognition it's being deleted from the diagram!
		/// </summary>
		protected override SignalNodeViewModel CreateTmpNode()
		{
			var tmpNodeViewModel = CreateNode();
			tmpNodeViewModel.Signal = new SignalNodeSignalViewModel();
			tmpNodeViewModel.Signal.InitNew(Diagram.OwnerEntityId, tmpNodeViewModel);
			// If there is no active form, or it has no context stereotype, the color is looked up
			// by the signal type name instead.
			tmpNodeViewModel.Signal.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
				? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
				: ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);
			Diagram.BringToFront(tmpNodeViewModel);

			return tmpNodeViewModel;
		}

		protected override List<ViewModel> Save()
		{
			var result = new List<ViewModel>();
			// The typed Dialog, not the temporary node, is passed for insertion.
			var queryResult = ViewModelService.InsertViewModelAndQueryResult(Diagram, Dialog,
				OwnerPropertyName, 0, false);
			result.Add(queryResult);

			return result;
		}

		protected override void SetTmpNodePosition(SemanticPoint mousePosition)
		{
			TmpNode.X = Math.Round(mousePosition.X);
			TmpNode.Y = Math.Round(mousePosition.Y);
			TmpNode.IsExpanded = false;
		}

		/// <summary>
		/// The as cast yields null whenever the base dialog is not a SignalNodeDialogModel.
		/// </summary>
		private SignalNodeDialogModel Dialog
		{
			get { return base.Dialog as SignalNodeDialogModel; }
		}

		protected override ViewModel CreateNodeDialog()
		{
			var dialogModel =
				ViewModelService.InitViewModel<SignalNodeDialogModel>(Diagram, 0, GetFilters());

			//set same properties to the dialog as its tmp node has.
			SetNodeDialogPosition(TmpNode, dialogModel);
			// The geometry is copied first so the check sees the final box. A node that fails the
			// overlap rule against the diagram's regions stops creation with a message key.
			if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
				throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

			// This is the first block diagram lane containing the node, or null. Write access is
			// checked only when such a lane exists.
			dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<BlockDiagramLaneViewModel>().FirstOrDefault();
			if (dialogModel.ContainerDiagramLane != null) dialogModel.ContainerDiagramLane.ValidateSemanticElementWriteAccess();
			TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);
			dialogModel.StereoTypeCustomColor = TmpNode.Signal.StereoTypeCustomColor;
			return dialogModel;
		}

		private void SetNodeDialogPosition(SignalNodeViewModel tmpNodeViewModel, SignalNodeDialogModel dialogModel)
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
			// The query is copied with ToList so nodes can be removed while looping. Every node
			// still lacking an entity id is removed, not only the temporary one.
			foreach (var transitionViewModel in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
			{
				Diagram.RemoveNode(transitionViewModel);
			}
		}

		public override bool HasRightToCreateSemanticElement()
		{
			// Passing null as the second argument checks the right against the signal type alone.
			return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(SemanticEntityType, null);
		}

		protected override string SemanticEntityType
		{
			get { return "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"; }
		}

		protected override ViewModel CreateFormNodeDialog()
		{
			// Each of the three guards falls back to the plain dialog rather than failing.
			if (!TryGetFormContextEntityIds(out var semanticElementOwnerId, out var containingRegionOrLaneEntityId))
				return CreateNodeDialog();

			if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId,
				    semanticElementOwnerId, Diagram, OwnerPropertyName,
				    out var dialog))
				return CreateNodeDialog();

			if (!(dialog is IFormDialogModel dialogModel))
				return CreateNodeDialog();

			dialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

			// Name edits in the form are written to Signal.Name. Stereotype edits start from the
			// signal type's stereotype name.
			var initialStereoType = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
			dialogModel.AddPropertyChangedAction<string>(FormViewModelMemberType.Name.ToString(),
				NameChangedAction, string.Empty);
			dialogModel.AddEnumPropertyChangedAction(FormViewModelMemberType.StereoType.ToString(),
				StereoTypeChangedAction, initialStereoType);

			dialogModel.CreateNewNodeFunction = CreateNewNode;

			// This check runs after the form view is built, but before the property actions are
			// applied to the node.
			if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
				throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");

			dialogModel.SetPropertyChangedActions(TmpNode);

			return dialog;
		}

		/// <summary>
		/// Inside a lane on a block diagram, with the lane entity L standing for element S, the
		/// owner becomes S and the lane id becomes L. Otherwise the owner stays the diagram owner
		/// and the lane id stays null. The result is false only when the chosen owner is null.
		/// </summary>
		private bool TryGetFormContextEntityIds(
			out EntityId semanticElementOwnerEntityId,
			out EntityId containingRegionOrLaneEntityId)
		{
			semanticElementOwnerEntityId = Diagram.OwnerEntityId;
			containingRegionOrLaneEntityId = null;

			BlockDiagramLaneViewModel containingSwimlane = null;
			// Lanes are searched only when the diagram entity is of the block diagram type.
			if (Diagram.EntityId.EntityTypeId == BlockTypeCodes.BlockDiagram)
				containingSwimlane = Diagram.GetNodeContainingLane<BlockDiagramLaneViewModel>(TmpNode);

			if (containingSwimlane != null)
			{
				containingSwimlane.ValidateSemanticElementWriteAccess();
				containingRegionOrLaneEntityId = containingSwimlane.EntityId;
			}

			semanticElementOwnerEntityId = containingSwimlane?.SemanticElementEntityId ?? semanticElementOwnerEntityId;

			return semanticElementOwnerEntityId != null;
		}

		private void NameChangedAction(string name, IGraphNodeElementViewModel node)
		{
			if (!(node is SignalNodeViewModel nodeViewModel))
				return;
			nodeViewModel.Signal.Name = name;
		}

		private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
		{
			if (!(node is SignalNodeViewModel nodeViewModel))
				return;

			// An unknown stereotype name leaves StereoTypeId null, because of the ?. operator.
			nodeViewModel.Signal.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)
				?.EntityId;
		}

		/// <summary>
		/// The form calls this to build a fresh node under the owner it chooses. The color uses the
		/// form's stereotype id, which may be null.
		/// </summary>
		private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
		{
			var tmpNodeViewModel = new SignalNodeViewModel();
			tmpNodeViewModel.InitNew(Diagram.EntityId, Diagram);
			tmpNodeViewModel.Signal = new SignalNodeSignalViewModel();
			tmpNodeViewModel.Signal.InitNew(semanticElementOwnerId, tmpNodeViewModel);
			tmpNodeViewModel.Signal.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);
			return tmpNodeViewModel;
		}

		protected override void ShowDialog(LeftButtonDownEventParams eventParams)
		{
			// The untyped base dialog is passed, so form dialogs are also eligible for a pane.
			if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
				base.ShowDialog(eventParams);
		}
	}
}
