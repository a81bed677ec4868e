/*
 * Removes a block aggregation link's symbol from the diagram through the inherited delete command,
 * and appears in the popup menu at position 2300. Apart from the two confirmation texts, every
 * override only forwards to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[PopupCommand]
[CommandPosition( 2300 )]
public class BlockAggregationLinkViewDeleteSymbolCommand : DeleteViewCmd<BlockAggregationLinkViewModel>
{
    protected override bool GetExecuteAsync( BlockAggregationLinkViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }

    public override bool CanExecute( BlockAggregationLinkViewModel contextViewModel )
    {
        return base.CanExecute( contextViewModel );
    }

    protected override string GetConfirmCaption( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "BlockAggregationLinkViewDeleteSymbolCommand_ConfirmCaption" );
        // A localized result starting with "@" is replaced by the English default caption.
        return localizedString.StartsWith( "@" ) ? "Remove element" : localizedString;
    }

    protected override string GetConfirmQuestion( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "BlockAggregationLinkViewDeleteSymbolCommand_ConfirmQuestion" );
        // The aggregation's Name fills {0}; for example "Engine" yields "Are you sure you want to
        // remove Engine?" with the fallback.
        return string.Format( localizedString.StartsWith( "@" ) ? "Are you sure you want to remove {0}?" : localizedString, contextViewModel.BlockAggregation.Name );
    }

    public override void Execute( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        // Confirmation and removal are left entirely to DeleteViewCmd.
        base.Execute( contextViewModel, contextView );
    }
}
