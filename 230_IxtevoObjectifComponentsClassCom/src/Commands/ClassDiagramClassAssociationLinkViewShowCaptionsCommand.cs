/*
 * Turns on the source, target and edge labels of a class association link and sends the change
 * through ViewModelService, passing the link as both context and updated view model. It is enabled
 * while any one label is hidden.
 */
using System;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;


/// <summary>
///  Shows captions (roles, cardinalities) of a ClassDiagramClassAssociationLink.
/// </summary>
[CommandPosition(2300)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassDiagramClassAssociationLinkViewShowCaptionsCommand : ViewModelCommand<ClassDiagramClassAssociationLinkViewModel>
{
  /// <inheritdoc/>
  public override Boolean CanExecute(ClassDiagramClassAssociationLinkViewModel contextViewModel)
  {
    if (null == contextViewModel)
      return false;

    // Enabled when at least one flag is false. For example, all three visible gives false, while
    // only the source label hidden gives true.
    return !contextViewModel.IsSourceLabelVisible || !contextViewModel.IsTargetLabelVisible || !contextViewModel.IsEdgeLabelVisible;
  }

  /// <inheritdoc/>
  public override void Execute(ClassDiagramClassAssociationLinkViewModel contextViewModel, Object contextView)
  {
    // A null context is not handled here and depends on CanExecute having returned false for it.
    contextViewModel.IsSourceLabelVisible = true;
    contextViewModel.IsTargetLabelVisible = true;
    contextViewModel.IsEdgeLabelVisible = true;

    ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
  }
}
