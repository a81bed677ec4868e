/*
 * Deletes a class diagram reference view through DeleteViewCmd. It supplies only the localized
 * confirmation caption and question, and passes async mode, enablement and execution straight to
 * the base class.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// Removes a ClassDiagramReference view from the database.
/// </summary>
[CommandPosition(700)]
public class ClassDiagramReferenceViewDeleteCommand : DeleteViewCmd<ClassDiagramReferenceViewModel>
{
  /// <inheritdoc/>
  protected override bool GetExecuteAsync(ClassDiagramReferenceViewModel contextViewModel)
  {
    // This override and CanExecute below only forward to the base class, so deletion rules come
    // entirely from DeleteViewCmd.
    return base.GetExecuteAsync(contextViewModel);
  }

  /// <inheritdoc/>
  public override bool CanExecute(ClassDiagramReferenceViewModel contextViewModel)
  {
    return base.CanExecute(contextViewModel);
  }

  /// <inheritdoc/>
  protected override string GetConfirmCaption(ClassDiagramReferenceViewModel contextViewModel, object contextView)
  {
    var retVal = LocalizationService.Localize("ClassDiagramReferenceViewDeleteCommand_ConfirmCaption");
    // A localized result that starts with "@" is treated as having no translation, and built-in
    // English text is used instead.
    if (retVal.StartsWith("@"))
    {
      retVal = "Delete Class Diagram Reference";
    }
    return retVal;
  }

  /// <inheritdoc/>
  protected override string GetConfirmQuestion(ClassDiagramReferenceViewModel contextViewModel, object contextView)
  {
    var retVal = LocalizationService.Localize("ClassDiagramReferenceViewDeleteCommand_ConfirmQuestion");
    if (retVal.StartsWith("@"))
    {
      // The {0} placeholder is filled with the reference's Name by string.Format below.
      retVal = "Are you sure you want to delete the class diagram reference {0}?";
    }
    // For example, Name "Orders" gives "Are you sure you want to delete the class diagram
    // reference Orders?". If the localized text has no {0}, the name is simply left out, and a
    // null Name becomes an empty string.
    return string.Format(retVal, contextViewModel.Name );
  }

  /// <inheritdoc/>
  public override void Execute(ClassDiagramReferenceViewModel contextViewModel, object contextView)
  {
    base.Execute(contextViewModel, contextView);
  }
}
