/*
 * Turns a drag between two block nodes on a block diagram into a stored block association. The
 * source and target checks accept only nodes whose exact runtime type is BlockNodeViewModel, and
 * the casts in CreateEdge rely on that. CreateEdge fills the temporary edge's semantic element
 * with default names, cardinalities and role names and shows its labels. It then calls Save, which
 * inserts the edge and, only on success, asks the block service to update reference properties.
 * The temporary view models are cleared and the cursor is reset whether or not saving succeeds.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
  /// <summary>
  /// Binds this handler to the BlockAssociationLinks collection of the block diagram window model
  /// named here.
  /// </summary>
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockAssociationLinks")]
  public class AddBlockAssociationLinkStateMachine : AddEdgeStateMachine<BlockAssociationLinkViewModel>
  {
    protected override EdgeJoinConstraintKind EdgeJoinConstraint
    {
      get { return EdgeJoinConstraintKind.DefaultJoin; }
    }

    /// <summary>
    /// Return the new part name because it must be unique from any existing part and reference
    /// </summary>
    private string GetNewPartRoleName(BlockNodeBlockViewModel ownerBlock, string partBlockName)
    {
      string newPartName = partBlockName;
      int count = 1;
      while (ownerBlock.Parts.Any(cur => cur.PartRoleName == newPartName) || ownerBlock.ReferenceProperties.Any(cur => cur.Name == newPartName))
      {
        newPartName = string.Format("{0} ({1})", partBlockName, count);
        count++;
      }

      return newPartName;
    }

    protected override void CreateEdge(GraphNodeViewModel targetNode)
    {
      // Both casts hold only because CanHaveAsSourceNode and CanHaveAsTargetNodeForSourceNode
      // accept nothing but BlockNodeViewModel.
      var targetBlock = ((BlockNodeViewModel)targetNode).Block;
      var sourceBlock = ((BlockNodeViewModel)SourceNode).Block;

      BlockAssociationLinkSemanticViewModel blockAssociation = new BlockAssociationLinkSemanticViewModel();
      // The association is created under the source node's semantic element, and its first end is
      // the source block.
      blockAssociation.InitNew(SourceNode.SemanticElementId);
      blockAssociation.FirstBlockId = SourceNode.SemanticElementId;
      blockAssociation.SecondBlockId = targetNode.SemanticElementId;

      // Set graphical messages default values
      blockAssociation.Name = "Association";
      blockAssociation.FirstCardinality = "1";
      blockAssociation.SecondCardinality = "*";
      blockAssociation.FirstRoleName = sourceBlock.Name;
      // The second role name must be unique within the source block, because that block is the
      // owner passed to GetNewPartRoleName.
      blockAssociation.SecondRoleName = this.GetNewPartRoleName(sourceBlock, targetBlock.Name);

      TmpEdgeViewModel.SemanticElement = blockAssociation;

      TmpEdgeViewModel.IsSourceLabelVisible = true;
      TmpEdgeViewModel.IsTargetLabelVisible = true;
      TmpEdgeViewModel.IsEdgeLabelVisible = true;
      // The labels are laid out only after the semantic element is set and all three labels are
      // visible.
      ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

      try
      {
        // The busy cursor is set inside the try, so the finally block resets it even when Save
        // throws.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BlockAssociationLinkViewModel));

        Save();
      }
      finally
      {
        this.ClearTempViewModels();

        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    protected override void Save()
    {
      // Save Association in model and query result
      string updateOwnerPropertyName = OwnerPropertyName;
      // The edge is marked non-temporary before the insert, so the stored copy is not a temporary
      // element.
      TmpEdgeViewModel.IsTemporary = false;
      BlockAssociationLinkViewModel queuedClone = TmpEdgeViewModel;
      BlockAssociationLinkViewModel resultViewModel = null;
      try
      {
        resultViewModel = ViewModelService.InsertViewModelAndQueryResult<BlockAssociationLinkViewModel>(ParentDiagram, TmpEdgeViewModel, updateOwnerPropertyName, 0, false);
        if (resultViewModel != null)
        {
          // Reference properties are updated only when the insert returned a result view model.
          UpdateReferenceProperties(resultViewModel.BlockAssociation);
        }
      }
      finally
      {
        // A null result covers both an insert that returned nothing and one that threw. In either
        // case the edge is marked temporary again.
        if (resultViewModel == null)
        {
          TmpEdgeViewModel.IsTemporary = true;
          TmpEdgeViewModel = queuedClone;
        }
      }
    }

    /// <summary>
    /// Because the source node is translate by Architecture, we need to call operation to update the reference property
    /// </summary>
    private void UpdateReferenceProperties(BlockAssociationLinkSemanticViewModel association)
    {
      // The refresh list stays empty and the service call runs asynchronously, so nothing here
      // waits for the updated properties.
      bool executeAsync = true;
      List<ViewModel> viewModelsToRefresh = new List<ViewModel>();

      ViewModelService.ExecuteOperation(
        "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
        "UpdateBlockAssociationReferenceProperties",
        association,
        association,
        viewModelsToRefresh,
        executeAsync);
    }

    protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
    {
      string sourceVMType = sourceNode.GetType().FullName;
      bool isSourceNodeOk = false;

      // The comparison is on the exact full type name, so a subclass of BlockNodeViewModel is
      // rejected.
      if (sourceVMType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
      {
        isSourceNodeOk = true;
      }

      return isSourceNodeOk;
    }

    protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
      string targetVMType = targetNode.GetType().FullName;
      string sourceVMType = sourceNode.GetType().FullName;
      bool isTargetOk = false;

      // The target is judged only by its own type; the source node has no effect on the result.
      if (targetVMType == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockNodeViewModel")
      {
        isTargetOk = true;
      }

      return isTargetOk;
    }

    public override bool HasRightToCreateSemanticElement()
    {
      // Creating associations is allowed only when the workspace menu grants access to the
      // BlockAssociation type or a sub-stereotype of it.
      return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeof(BlockAssociation).FullName, null);
    }
  }
}
