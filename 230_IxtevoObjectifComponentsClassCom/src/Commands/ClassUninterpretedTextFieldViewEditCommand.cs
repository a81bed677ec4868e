/*
 * Edits a class uninterpreted text field through a dialog built by UpdateViewWithDialogCmd. The
 * only local change makes the dialog read-only when the dialog model reports no write access kind.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// Opens a dialog for setting a new name to an ClassUninterpretedTextField.
/// </summary>
[CommandPosition(700)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class ClassUninterpretedTextFieldViewEditCommand : UpdateViewWithDialogCmd<ClassUninterpretedTextFieldViewModel, ClassUninterpretedTextFieldDialogModel>
{
  /// <inheritdoc/>
  protected override bool GetExecuteAsync(ClassUninterpretedTextFieldViewModel contextViewModel, ClassUninterpretedTextFieldDialogModel inputViewModel)
  {
    // This override and Execute below only forward to the base class, so the dialog flow and async
    // behaviour are inherited unchanged.
    return base.GetExecuteAsync(contextViewModel, inputViewModel);
  }

  /// <inheritdoc/>
  public override void Execute(ClassUninterpretedTextFieldViewModel contextViewModel, object contextView)
  {
    base.Execute(contextViewModel, contextView);
  }

  /// <inheritdoc/>
  protected override void SetupDialog(ClassUninterpretedTextFieldViewModel contextViewModel, ClassUninterpretedTextFieldDialogModel dialogModel)
  {
    base.SetupDialog(contextViewModel, dialogModel);

    // This must come after base.SetupDialog so the read-only flag is set last. For example,
    // HasWriteAccessKind false gives IsReadOnly true, and true gives an editable dialog.
    dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
  }
}
