/*
 * Shows the single edge label of a depends-relationship link and sends the change through
 * ViewModelService. It is enabled only while that label is hidden.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;


/// <summary>
///  Shows captions (roles, cardinalities) of a ClassDependsRelationshipLink.
/// </summary>
[CommandPosition(2300)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassDependsRelationshipLinkViewShowCaptionsCommand : ViewModelCommand<ClassDependsRelationshipLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassDependsRelationshipLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // This is the exact inverse of the hide command's test, so at any moment exactly one of the
    // two commands is enabled for a non-null link.
    return !contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassDependsRelationshipLinkViewModel contextViewModel, Object contextView)
  {
    // A null context is not handled here and relies on CanExecute having rejected it.
    contextViewModel.IsEdgeLabelVisible = true;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
