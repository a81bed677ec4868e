/*
 * Turns off the source, target and edge labels of an aggregation link and sends the change through
 * ViewModelService, with the link as both context and updated view model. It is enabled only while
 * at least one of the three labels is visible.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;
/// <summary>
/// Hides captions (roles, cardinalities) of an ClassAggregationLink.
/// </summary>
[CommandPosition(2400)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassAggregationLinkViewHideCaptionsCommand : ViewModelCommand<ClassAggregationLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassAggregationLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // Any single visible label enables the command. For example, if only the target label is
    // shown, the result is true and Execute still clears all three.
    return contextViewModel.IsTargetLabelVisible || contextViewModel.IsSourceLabelVisible || contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassAggregationLinkViewModel contextViewModel, Object contextView)
  {
    // Execute has no null check of its own, so it depends on a non-null context, the same case
    // CanExecute turns away.
    contextViewModel.IsSourceLabelVisible = false;
    contextViewModel.IsTargetLabelVisible = false;
    contextViewModel.IsEdgeLabelVisible = false;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
