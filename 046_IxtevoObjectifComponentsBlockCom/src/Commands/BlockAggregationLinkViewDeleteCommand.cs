/*
 * Deletes the block aggregation behind a diagram link once the user confirms. Execute asks for
 * confirmation with localized caption and question texts, then calls DeleteViewModel.
 * DeleteViewModel hands the link's BlockAggregation to the block service's DeleteElement
 * operation. Unlike the symbol-removal commands, Execute does its own confirm-and-delete instead
 * of calling the base Execute.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

[CommandPosition( 2200 )]
public class BlockAggregationLinkViewDeleteCommand : DeleteViewCmd<BlockAggregationLinkViewModel>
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
        var localizedString = LocalizationService.Localize( "BlockAggregationLinkViewDeleteCommand_ConfirmCaption" );
        // A localized result starting with "@" is not shown; the English default caption replaces
        // it.
        return localizedString.StartsWith( "@" ) ? "Delete element" : localizedString;
    }

    protected override string GetConfirmQuestion( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        var localizedString = LocalizationService.Localize( "BlockAggregationLinkViewDeleteCommand_ConfirmQuestion" );
        // The chosen text is a format string whose {0} gets the aggregation's Name, so a Name of
        // "Engine" with the fallback gives "Are you sure you want to delete Engine?".
        return string.Format( localizedString.StartsWith( "@" ) ? "Are you sure you want to delete {0}?" : localizedString, contextViewModel.BlockAggregation.Name );
    }

    public override void Execute( BlockAggregationLinkViewModel contextViewModel, object contextView )
    {
        if( Confirm( contextViewModel, contextView ) )
        {
            // Passes true for executeAsync directly instead of asking GetExecuteAsync.
            DeleteViewModel( contextViewModel, true );
        }
    }

    public override void DeleteViewModel( BlockAggregationLinkViewModel contextViewModel, bool executeAsync )
    {
        DeleteElement( contextViewModel.BlockAggregation, executeAsync );
    }
    
    private void DeleteElement( BlockAggregationLinkSemanticViewModel viewModel, bool executeAsync )
    {
        {
            // The list starts empty and is passed to the operation as its refresh collection;
            // nothing here reads it afterwards.
            var viewModelsToRefresh = new List<ViewModel>();
            ViewModelService.ExecuteOperation( "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService", "DeleteElement", viewModel, viewModel, viewModelsToRefresh, executeAsync );
        }
    }
}
