/*
 * Hides the single edge label of a depends-relationship link and sends the change through
 * ViewModelService. It is enabled only while that label is visible.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;


/// <summary>
///  Hides captions (roles, cardinalities) of a ClassDependsRelationshipLink.
/// </summary>
[CommandPosition(2400)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassDependsRelationshipLinkViewHideCaptionsCommand : ViewModelCommand<ClassDependsRelationshipLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassDependsRelationshipLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // Only the edge label is checked, because this link type has no source or target label flags
    // here.
    return contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassDependsRelationshipLinkViewModel contextViewModel, Object contextView)
  {
    // Execute does no null check, so a non-null context is required, as CanExecute ensures.
    contextViewModel.IsEdgeLabelVisible = false;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
