/*
 * Removes a standard port's symbol from the diagram via the inherited delete command, listed in
 * the popup menu at position 1100. It supplies only localized confirmation texts; the rest
 * forwards to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[PopupCommand]
[CommandPosition( 1100 )]
public class StandardPortNodeViewDeleteSymbolCommand : DeleteViewCmd<StandardPortNodeViewModel>
{
    public override bool CanExecute( StandardPortNodeViewModel contextViewModel )
    {
        return base.CanExecute( contextViewModel );
    }

    protected override string GetConfirmCaption( StandardPortNodeViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "StandardPortNodeViewDeleteSymbolCommand_ConfirmCaption" );
        // A localized result starting with "@" is replaced by the English default caption.
        return localizedString.StartsWith( "@" ) ? "Remove element" : localizedString;
    }

    protected override string GetConfirmQuestion( StandardPortNodeViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "StandardPortNodeViewDeleteSymbolCommand_ConfirmQuestion" );
        // The port's Name fills {0}; "In1" yields "Are you sure you want to remove In1?" with the
        // fallback.
        return string.Format( localizedString.StartsWith( "@" ) ? "Are you sure you want to remove {0}?" : localizedString, contextViewModel.StandardPort.Name );
    }

    public override void Execute( StandardPortNodeViewModel contextViewModel, object contextView )
    {
        // Confirmation and removal happen in DeleteViewCmd.
        base.Execute( contextViewModel, contextView );
    }

    protected override bool GetExecuteAsync( StandardPortNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }
}
