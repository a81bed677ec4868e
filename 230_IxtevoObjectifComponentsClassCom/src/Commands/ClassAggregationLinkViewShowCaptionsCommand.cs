/*
 * Turns on the source, target and edge labels of an aggregation link and sends the change through
 * ViewModelService, with the link as both context and updated view model. It is enabled while at
 * least one label is hidden.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;
/// <summary>
/// Shows captions (roles, cardinalities) of an ClassAggregationLink.
/// </summary>
[CommandPosition(2500)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassAggregationLinkViewShowCaptionsCommand : ViewModelCommand<ClassAggregationLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassAggregationLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // Any single hidden label enables the command. For example, source and edge visible but target
    // hidden gives true, and Execute then sets all three.
    return !contextViewModel.IsSourceLabelVisible || !contextViewModel.IsTargetLabelVisible || !contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassAggregationLinkViewModel contextViewModel, Object contextView)
  {
    // There is no null check here, so the context must be non-null, which CanExecute already
    // requires.
    contextViewModel.IsSourceLabelVisible = true;
    contextViewModel.IsTargetLabelVisible = true;
    contextViewModel.IsEdgeLabelVisible = true;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
