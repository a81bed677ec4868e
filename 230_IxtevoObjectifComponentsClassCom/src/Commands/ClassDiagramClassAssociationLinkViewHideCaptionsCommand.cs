/*
 * Turns off the source, target and edge labels of a class association link and sends the change
 * through ViewModelService, passing the link as both context and updated view model. It is enabled
 * while any one of those labels is visible.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;


/// <summary>
///  Hides captions (roles, cardinalities) of a ClassDiagramClassAssociationLink.
/// </summary>
[CommandPosition(2400)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassDiagramClassAssociationLinkViewHideCaptionsCommand : ViewModelCommand<ClassDiagramClassAssociationLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassDiagramClassAssociationLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // Any visible label is enough. For example, only the edge label shown gives true, and Execute
    // then clears all three flags, not just that one.
    return contextViewModel.IsTargetLabelVisible || contextViewModel.IsSourceLabelVisible || contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassDiagramClassAssociationLinkViewModel contextViewModel, Object contextView)
  {
    // No null check is done here, so the context must be non-null, the same case CanExecute
    // rejects.
    contextViewModel.IsSourceLabelVisible = false;
    contextViewModel.IsTargetLabelVisible = false;
    contextViewModel.IsEdgeLabelVisible = false;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
