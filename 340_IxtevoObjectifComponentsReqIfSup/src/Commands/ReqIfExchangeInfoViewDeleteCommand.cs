/*
 * Delete command for ReqIfExchangeInfoViewModel that supplies the caption and question for the
 * delete confirmation. Both texts come from LocalizationService, with a built-in English default
 * used instead. The other overrides only call the base command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
  [CommandPosition(700)]
  public class ReqIfExchangeInfoViewDeleteCommand : DeleteViewCmd<ReqIfExchangeInfoViewModel>
  {
    protected override bool GetExecuteAsync( ReqIfExchangeInfoViewModel contextViewModel )
    {
      return base.GetExecuteAsync( contextViewModel );
    }

    public override bool CanExecute( ReqIfExchangeInfoViewModel contextViewModel )
    {
      return base.CanExecute( contextViewModel );
    }

    #region ViewModelCommand overrides

    protected override string GetConfirmCaption( ReqIfExchangeInfoViewModel contextViewModel, object contextView )
    {
      string text = LocalizationService.Localize("ReqIfExchangeInfoViewDeleteCommand_ConfirmCaption");
      // A localized caption that begins with "@" is replaced by the English default, so the dialog
      // never shows that raw value.
      if( text.StartsWith( "@" ) )
      {
        text = "Delete element";
      }
      return text;
    }

    protected override string GetConfirmQuestion( ReqIfExchangeInfoViewModel contextViewModel, object contextView )
    {
      string text = LocalizationService.Localize("ReqIfExchangeInfoViewDeleteCommand_ConfirmQuestion");
      if( text.StartsWith( "@" ) )
      {
        text = "Are you sure you want to delete the reqif exchange information {0}?";
      }
      // string.Format puts the view model's Name at {0}. A localized question without {0} shows no
      // name, and one with {1} or unbalanced braces makes string.Format throw FormatException.
      return string.Format( text, contextViewModel.Name );
    }

    #endregion ViewModelCommand overrides

    #region GenericCommand overrides

    public override void Execute( ReqIfExchangeInfoViewModel contextViewModel, object contextView )
    {
      base.Execute( contextViewModel, contextView );
    }

    #endregion GenericCommand overrides
  }
}
