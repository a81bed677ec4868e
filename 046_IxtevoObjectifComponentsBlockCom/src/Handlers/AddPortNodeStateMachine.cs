/*
 * Places a new port node on an internal block diagram, using a dialog to collect the port's data.
 * CreateTmpNode builds a preview node with a fresh port owned by the diagram's owner entity.
 * CreateNodeDialog opens the dialog over that node and copies name and stereotype edits back to
 * the preview while the user types. Save inserts from the dialog model rather than from the
 * preview node. Cleanup also removes any node that has no entity id.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
  [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "PortNodes")]
  public class AddPortNodeStateMachine : AddNodeStateMachine<PortNodeViewModel>
  {
    protected override PortNodeViewModel CreateTmpNode()
    {
      // The base CreateNode builds the node; the port view model is attached separately and
      // initialised under the diagram owner's entity.
      PortNodeViewModel tmpReferenceNodeViewModel = base.CreateNode();
      tmpReferenceNodeViewModel.Port = new PortNodePortViewModel();
      tmpReferenceNodeViewModel.Port.InitNew(Diagram.OwnerEntityId, tmpReferenceNodeViewModel);
      // Bring to front
      Diagram.BringToFront(tmpReferenceNodeViewModel);

      return tmpReferenceNodeViewModel;
    }

    protected override List<ViewModel> Save()
    {
      List<ViewModel> temporaryViewModels = new List<ViewModel>();

      // The dialog model is what gets inserted, so the saved port takes its data from the dialog,
      // not from TmpNode.
      ViewModel resultViewModel = ViewModelService.InsertViewModelAndQueryResult<PortNodeViewModel>(
        Diagram,
        Dialog,
        OwnerPropertyName);

      temporaryViewModels.Add(resultViewModel);

      return temporaryViewModels;
    }

    protected override void SetTmpNodePosition(SemanticPoint mousePosition)
    {
      // Coordinates are rounded to whole units. For example, a click at 120.6, 45.2 gives 121, 45.
      TmpNode.X = Math.Round(mousePosition.X);
      TmpNode.Y = Math.Round(mousePosition.Y);
      TmpNode.IsExpanded = false;
    }

    private PortNodeDialogModel Dialog
    {
      // Yields null when the base dialog is not a PortNodeDialogModel.
      get { return base.Dialog as PortNodeDialogModel; }
    }

    protected override ViewModel CreateNodeDialog()
    {
      PortNodeDialogModel dialogModel = ViewModelService.InitViewModel<PortNodeDialogModel>(Diagram, 0, GetFilters());

      // Copies the preview node's bounds and z-order so the dialog opens exactly over the node.
      this.SetNodeDialogPosition(this.TmpNode, dialogModel);

      dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "Name")
        {
          // TmpNode is a circle type so the Name of the dialog is the same as PortNodeViewModel
          TmpNode.Port.Name = dialogModel.SemanticElement.Name;
        }
      };

      dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
      {
        if (e.PropertyName == "StereoTypeId")
        {
          // Keeps the preview port's stereotype in step with the dialog's element.
          TmpNode.Port.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
        }
      };

      return dialogModel;
    }

    private void SetNodeDialogPosition(PortNodeViewModel tmpNodeViewModel, PortNodeDialogModel dialogModel)
    {
      dialogModel.X = tmpNodeViewModel.X;
      dialogModel.Y = tmpNodeViewModel.Y;
      dialogModel.Width = tmpNodeViewModel.Width;
      dialogModel.Height = tmpNodeViewModel.Height;
      dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
    }

    /// <summary>
    /// Might be extra node with no name come from the Tree
    /// </summary>
    protected override void DeleteTmpNodeFromDiagram()
    {
      base.DeleteTmpNodeFromDiagram();

      // ToList takes a snapshot first, so nodes can be removed from Diagram.Nodes while looping.
      // Every node with a null EntityId is removed, not only the preview node.
      foreach (GraphNodeViewModel noEntityNode in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
      {
        Diagram.RemoveNode(noEntityNode);
      }
    }

    public override bool HasRightToCreateSemanticElement()
    {
      // Creating ports is allowed only with workspace menu access to the Port type or a
      // sub-stereotype of it.
      return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeof(Port).FullName, null);
    }

    protected override string SemanticEntityType
    {
      get { return typeof(Port).FullName; }
    }
  }
}
