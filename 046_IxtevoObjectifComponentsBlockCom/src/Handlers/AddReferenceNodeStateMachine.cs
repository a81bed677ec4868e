/*
 * Places a new reference node on an internal block diagram. CreateTmpNode builds a preview node
 * holding a fresh reference property owned by the diagram's owner entity and brings it to the
 * front. Unlike the port handler, Save inserts the preview node itself. Mouse positions are
 * rounded to whole units.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
  [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "ReferenceNodes")]
  public class AddReferenceNodeStateMachine : AddNodeStateMachine<ReferenceNodeViewModel>
  {
    protected override ReferenceNodeViewModel CreateTmpNode()
    {
      ReferenceNodeViewModel tmpReferenceNodeViewModel = base.CreateNode();
      tmpReferenceNodeViewModel.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
      // The reference property is initialised under the diagram owner's entity and linked back to
      // the node.
      tmpReferenceNodeViewModel.ReferenceProperty.InitNew(Diagram.OwnerEntityId, tmpReferenceNodeViewModel);
      // Bring to front
      Diagram.BringToFront(tmpReferenceNodeViewModel);

      return tmpReferenceNodeViewModel;
    }

    protected override List<ViewModel> Save()
    {
      List<ViewModel> temporaryViewModels = new List<ViewModel>();

      // The temporary node is inserted as is, so whatever was set on TmpNode is what gets stored.
      ViewModel resultViewModel = ViewModelService.InsertViewModelAndQueryResult<ReferenceNodeViewModel>(
        Diagram,
        TmpNode,
        OwnerPropertyName);

      temporaryViewModels.Add(resultViewModel);

      return temporaryViewModels;
    }

    protected override void SetTmpNodePosition(SemanticPoint mousePosition)
    {
      TmpNode.X = Math.Round(mousePosition.X);
      TmpNode.Y = Math.Round(mousePosition.Y);
      // The node is placed collapsed.
      TmpNode.IsExpanded = false;
    }
  }
}
