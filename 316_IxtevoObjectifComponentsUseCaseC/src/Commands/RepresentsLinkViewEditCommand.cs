/*
 * Edits a represents link through a RepresentsLinkDialogModel, using the base command that updates
 * a view from a dialog. Redirection is decided by the shared default-command extension, which is
 * given the id of the link's semantic element and the state of the modifier keys. The async choice
 * and Execute defer to the base. SetupDialog then limits editing of the semantic element to users
 * with write access to it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
  /// <summary>
  ///   Command for editing the represents link
  /// </summary>
  [CommandPosition(1600)]
  [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
  public class RepresentsLinkViewEditCommand : UpdateViewWithDialogCmd<RepresentsLinkViewModel, RepresentsLinkDialogModel>
  {
    #region IViewModelCommand Members
    
    /// <inheritdoc/>
    public override bool IsViewModelCommandRedirected(RepresentsLinkViewModel contextViewModel, bool areModifierKeysPressed,
                                                      out IViewModelCommand redirectionCommand)
    {
      // The entity id of the semantic element is what the extension receives, so SemanticElement
      // must not be null at this point.
      return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel,
                                                                  contextViewModel.SemanticElement.EntityId,
                                                                  areModifierKeysPressed, out redirectionCommand);
    }
    
    /// <inheritdoc/>
    protected override bool GetExecuteAsync(RepresentsLinkViewModel contextViewModel, RepresentsLinkDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <inheritdoc/>
    public override void Execute(RepresentsLinkViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    /// <inheritdoc/>
    protected override void SetupDialog(RepresentsLinkViewModel contextViewModel, RepresentsLinkDialogModel dialogModel)
    {
      // The base configures the dialog first, so the read-only flag below is applied on top of
      // whatever the base set.
      base.SetupDialog(contextViewModel, dialogModel);
      // A dialog without a semantic element keeps the base setup. Otherwise IsReadOnly is the
      // inverse of HasWriteAccessKind: an element without write access opens read-only.
      if (dialogModel.SemanticElement != null)
        dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
    }

    #endregion
  }
}
