/*
 * Removes a block node's symbol from the diagram via the inherited delete command, listed in the
 * popup menu at position 1000. Only the localized confirmation texts are supplied here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[PopupCommand]
[CommandPosition( 1000 )]
public class BlockNodeViewDeleteSymbolCommand : DeleteViewCmd<BlockNodeViewModel>
{
    protected override bool GetExecuteAsync( BlockNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }

    public override bool CanExecute( BlockNodeViewModel contextViewModel )
    {
        return base.CanExecute( contextViewModel );
    }

    protected override string GetConfirmCaption( BlockNodeViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "BlockNodeViewDeleteSymbolCommand_ConfirmCaption" );
        // A localized result starting with "@" is replaced by the English default caption.
        return localizedString.StartsWith( "@" ) ? "Remove element" : localizedString;
    }

    protected override string GetConfirmQuestion( BlockNodeViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "BlockNodeViewDeleteSymbolCommand_ConfirmQuestion" );
        // The block's Name fills {0}; "Motor" yields "Are you sure you want to remove Motor?" with
        // the fallback.
        return string.Format( localizedString.StartsWith( "@" ) ? "Are you sure you want to remove {0}?" : localizedString, contextViewModel.Block.Name );
    }

    public override void Execute( BlockNodeViewModel contextViewModel, object contextView )
    {
        // Confirmation and removal are left to DeleteViewCmd.
        base.Execute( contextViewModel, contextView );
    }
}
