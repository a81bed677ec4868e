/*
 * Removes a class symbol from a class diagram after a confirmation whose caption and question are
 * localized, with English fallbacks used when the localized text starts with "@". The other
 * overrides only call DeleteViewCmd, so removing the symbol itself is left to the base.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  [CommandPosition(1800)]
  public class ClassDiagramClassNodeViewDeleteSymbolCommand : DeleteViewCmd<ClassDiagramClassNodeViewModel>
  {
    protected override bool GetExecuteAsync(ClassDiagramClassNodeViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }
    public override bool CanExecute(ClassDiagramClassNodeViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    protected override string GetConfirmCaption(ClassDiagramClassNodeViewModel contextViewModel, object contextView)
    {
      var caption = LocalizationService.Localize("ClassDiagramClassNodeViewDeleteSymbolCommand_ConfirmCaption");
      if (caption.StartsWith("@"))
      {
        caption = "Remove Class";
      }
      return caption;
    }
    protected override string GetConfirmQuestion(ClassDiagramClassNodeViewModel contextViewModel, object contextView)
    {
      var question = LocalizationService.Localize("ClassDiagramClassNodeViewDeleteSymbolCommand_ConfirmQuestion");
      if (question.StartsWith("@"))
      {
        // This fallback has no {0} placeholder, so the class name read below does not appear in
        // the message.
        question = "Are you sure you want to remove the class from the diagram?";
      }
      // Reading Class.Name throws a NullReferenceException if the node has no Class, and it does
      // so even when the question contains no placeholder.
      var objectName = contextViewModel.Class.Name;
      return string.Format(question, objectName);
    }
    public override void Execute(ClassDiagramClassNodeViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
