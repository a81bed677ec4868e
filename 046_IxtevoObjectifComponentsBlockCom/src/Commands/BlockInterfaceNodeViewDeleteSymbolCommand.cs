/*
 * Removes a block interface node's symbol from the diagram through the inherited delete command,
 * shown in the popup menu at position 1000. Only the confirmation caption and question are
 * customised; the remaining overrides forward to DeleteViewCmd unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;


#nullable enable

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

/// <inheritdoc />
[PopupCommand]
[CommandPosition(1000)]
public class BlockInterfaceNodeViewDeleteSymbolCommand : DeleteViewCmd<BlockInterfaceNodeViewModel>
{
    /// <inheritdoc />
    protected override bool GetExecuteAsync( BlockInterfaceNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }

    /// <inheritdoc />
    public override bool CanExecute( BlockInterfaceNodeViewModel contextViewModel )
    {
        return base.CanExecute( contextViewModel );
    }

    /// <inheritdoc />
    protected override string GetConfirmCaption( BlockInterfaceNodeViewModel contextViewModel, object? contextView )
    {
        var localizedString = LocalizationService.Localize("BlockInterfaceNodeViewDeleteSymbolCommand_ConfirmCaption");
        // A localized result starting with "@" is replaced by the English default caption.
        return localizedString.StartsWith("@") ? "Remove element" : localizedString;
    }

    /// <inheritdoc />
    protected override string GetConfirmQuestion( BlockInterfaceNodeViewModel contextViewModel, object? contextView )
    {
        var localizedString = LocalizationService.Localize("BlockInterfaceNodeViewDeleteSymbolCommand_ConfirmQuestion");
        // The interface's Name fills {0}; a Name of "Bus" gives "Are you sure you want to remove
        // Bus?" with the fallback.
        return string.Format( localizedString.StartsWith("@") ? "Are you sure you want to remove {0}?" : localizedString , contextViewModel.BlockInterface.Name);
    }

    /// <inheritdoc />
    public override void Execute( BlockInterfaceNodeViewModel contextViewModel, object? contextView )
    {
        // Confirmation and removal are handled by DeleteViewCmd.
        base.Execute( contextViewModel, contextView );
    }
}
