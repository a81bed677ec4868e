/*
 * Deletes a class uninterpreted text field view through DeleteViewCmd. It supplies only the
 * localized confirmation caption and question, and forwards async mode, enablement and execution
 * unchanged to the base class.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// Removes a ClassUninterpretedTextField view from the database.
/// </summary>
[CommandPosition(600)]
public class ClassUninterpretedTextFieldViewDeleteCommand : DeleteViewCmd<ClassUninterpretedTextFieldViewModel>
{
  /// <inheritdoc/>
  protected override bool GetExecuteAsync(ClassUninterpretedTextFieldViewModel contextViewModel)
  {
    // This override and CanExecute below forward to the base class unchanged, so any change to
    // deletion rules belongs in DeleteViewCmd.
    return base.GetExecuteAsync(contextViewModel);
  }

  /// <inheritdoc/>
  public override bool CanExecute(ClassUninterpretedTextFieldViewModel contextViewModel)
  {
    return base.CanExecute(contextViewModel);
  }

  /// <inheritdoc/>
  protected override string GetConfirmCaption(ClassUninterpretedTextFieldViewModel contextViewModel, object contextView)
  {
    var retVal = LocalizationService.Localize("ClassUninterpretedTextFieldViewDeleteCommand_ConfirmCaption");
    // A result starting with "@" counts as a missing translation, so the English fallback caption
    // is used.
    if (retVal.StartsWith("@"))
    {
      retVal = "Delete element";
    }
    return retVal;
  }

  /// <inheritdoc/>
  protected override string GetConfirmQuestion(ClassUninterpretedTextFieldViewModel contextViewModel, object contextView)
  {
    var retVal = LocalizationService.Localize("ClassUninterpretedTextFieldViewDeleteCommand_ConfirmQuestion");
    if (retVal.StartsWith("@"))
    {
      // The {0} placeholder receives the field's Name when string.Format runs below.
      retVal = "Are you sure you want to delete {0}?";
    }
    // For example, Name "Notes" gives "Are you sure you want to delete Notes?". A localized text
    // without {0} drops the name, and a null Name becomes an empty string.
    return string.Format(retVal, contextViewModel.Name );
  }

  /// <inheritdoc/>
  public override void Execute(ClassUninterpretedTextFieldViewModel contextViewModel, object contextView)
  {
    base.Execute(contextViewModel, contextView);
  }
}
