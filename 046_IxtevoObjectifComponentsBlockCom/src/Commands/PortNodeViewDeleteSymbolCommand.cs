/*
 * Removes a port's symbol from a diagram through DeleteViewCmd for PortNodeViewModel. It supplies
 * the localized confirmation caption and question, and the other overrides only forward to the
 * base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(1200)]
  public class PortNodeViewDeleteSymbolCommand : DeleteViewCmd<PortNodeViewModel>
  {
    protected override bool GetExecuteAsync(PortNodeViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(PortNodeViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    protected override string GetConfirmCaption(PortNodeViewModel contextViewModel, object contextView)
    {
      string returnValue = LocalizationService.Localize("PortNodeViewDeleteSymbolCommand_ConfirmCaption");
      // Localized text that starts with "@" falls back to the English caption "Remove element".
      if (returnValue.StartsWith("@"))
        returnValue = "Remove element";
      return returnValue;
    }

    protected override string GetConfirmQuestion(PortNodeViewModel contextViewModel, object contextView)
    {
      string returnValue = LocalizationService.Localize("PortNodeViewDeleteSymbolCommand_ConfirmQuestion");
      // The fallback question carries a {0} placeholder for the port name.
      if (returnValue.StartsWith("@"))
        returnValue = "Are you sure you want to remove {0}?";
      // Both the localized and the default text go through string.Format with the port's name. For
      // example, a port named "p1" gives "Are you sure you want to remove p1?".
      return string.Format(returnValue, contextViewModel.Port.Name);
    }

    public override void Execute(PortNodeViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
