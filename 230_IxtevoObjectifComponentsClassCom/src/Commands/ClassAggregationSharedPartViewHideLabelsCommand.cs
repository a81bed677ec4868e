/*
 * Hides every label of a multi-edge that is reached from an aggregation shared part: the common
 * label on the graph edge and the unique label of each unique part. CanExecute and Execute walk
 * the same chain: context, then its topmost shared part, then that part's parent cast to
 * GraphEdgeViewModel. Both stop if any link in the chain is null or the edge is not a multi-edge.
 * The update is sent for the whole graph edge, not the clicked part.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a share part View Model class which shows the implementation of Hide command for the ClassAggregationSharedPartViewModel.
/// ClassAggregationSharedPart labels means the members of the common and unique labels.
/// </summary>
[CommandPosition(100)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassAggregationSharedPartViewHideLabelsCommand : ViewModelCommand<ClassAggregationSharedPartViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassAggregationSharedPartViewModel contextViewModel)
  {
    // sanity check
    if (null == contextViewModel)
    {
      return false;
    }

    MultiEdgeSharedPartViewModel topmostSharedPart = contextViewModel.TopmostSharedPart;
    if (null == topmostSharedPart)
    {
      return false;
    }

    // The as-cast gives null when the parent is some other view model type, and that null is
    // caught by the next check.
    GraphEdgeViewModel graphEdge = topmostSharedPart.ParentViewModel as GraphEdgeViewModel;
    
    if (null == graphEdge || true != graphEdge.IsMultiEdge)
    {
      return false;
    }

    // When the common label is already hidden, the command is enabled only if some unique part
    // still shows its label. For example, with the common label hidden and one of three unique
    // labels visible, the result is true.
    if(false == graphEdge.IsCommonLabelVisible)
      return graphEdge.GetAllUniqueParts().Any(uniqueEdge => uniqueEdge.IsUniqueLabelVisible);

    // A visible common label is enough to enable hiding, whatever the unique parts show.
    return true;
  }

  /// <inheritdoc/>
  public override void Execute(ClassAggregationSharedPartViewModel contextViewModel, Object contextView)
  {
    // sanity check
    if (null == contextViewModel)
    {
      return;
    }

    MultiEdgeSharedPartViewModel topmostSharedPart = contextViewModel.TopmostSharedPart;
    if (null == topmostSharedPart)
    {
      return;
    }

    GraphEdgeViewModel graphEdge = topmostSharedPart.ParentViewModel as GraphEdgeViewModel;

    if (null == graphEdge || true != graphEdge.IsMultiEdge)
    {
      return;
    }

    // Each flag is written only when it is currently true, so labels that are already hidden are
    // left untouched.
    if (graphEdge.IsCommonLabelVisible)
    {
      graphEdge.IsCommonLabelVisible = false;
    }

    foreach(MultiEdgeUniquePartViewModel uniqueEdge in graphEdge.GetAllUniqueParts())
    {
      if(uniqueEdge.IsUniqueLabelVisible)
      {
         uniqueEdge.IsUniqueLabelVisible = false;
      }
    }

    // The graph edge is passed as the view model to update because the changed flags live on it
    // and on its unique parts, not on the clicked shared part.
    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, graphEdge, true, null);
 }
}
