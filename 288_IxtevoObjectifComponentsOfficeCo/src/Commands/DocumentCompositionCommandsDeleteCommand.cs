/*
 * Delete command for DocumentComposition entities, built on GenericDeleteViewCmd. It adds its own
 * confirmation caption and question, each with an English fallback, and looks up the element name
 * through the context view model. The async choice, CanExecute and Execute all pass straight to
 * the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(0)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentComposition")]
  public class DocumentCompositionCommandsDeleteCommand : GenericDeleteViewCmd
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
    {
      string confirmCaption = LocalizationService.Localize("DocumentCompositionCommandsDeleteCommand_ConfirmCaption");
      // A localized result starting with "@" is treated as having no usable text, so the English
      // fallback is returned instead; a result such as "Remove" passes through unchanged.
      if (confirmCaption.StartsWith("@"))
      {
        confirmCaption = "Delete Document";
      }

      return confirmCaption;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string confirmQuestion = LocalizationService.Localize("DocumentCompositionCommandsDeleteCommand_ConfirmQuestion");
      // Same "@" rule as the caption: any result beginning with "@" is replaced by the fixed
      // English question.
      if (confirmQuestion.StartsWith("@"))
      {
        confirmQuestion = "Are you sure you want to delete the chapter?";
      }

      return confirmQuestion;
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      // The name is resolved by DevianceContextEntityId, an inherited member, not by the view
      // model's own id; the return value tells whether a name was found, with elementName holding
      // it.
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }
  }
}
