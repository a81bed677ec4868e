/*
 * Deletes profiles through the generic delete command. It supplies only the localized confirm
 * caption and question and the element name. Execution, the can-execute check and the async choice
 * are all left to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{

  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile")]
  [CommandPosition(300)]
  public class ProfileCommandsDeleteCommand : GenericDeleteViewCmd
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
      string localizedString = LocalizationService.Localize("ProfileCommandsDeleteCommand_ConfirmCaption");
      // A localized result starting with "@" counts as not found, and the English fallback is used
      // instead, so any such result gives "Delete Profile".
      return !localizedString.StartsWith("@") ? localizedString : "Delete Profile";
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string localizedString = LocalizationService.Localize("ProfileCommandsDeleteCommand_ConfirmQuestion");
      // Same rule as the caption: a result starting with "@" falls back to the English question.
      return !localizedString.StartsWith("@") ? localizedString : "Are you sure you want to delete the profile?";
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      // The name shown for the element is looked up through the view model extension, keyed by
      // DevianceContextEntityId.
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    public override bool IsAdministrativeCommand => true;
  }
}
