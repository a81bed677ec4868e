/*
 * Reroutes the links attached to a block node through ReRouteNodeLinksCommand. Each override only
 * calls the base implementation, so all behaviour is inherited.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;


#nullable enable

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

/// <inheritdoc />
public class BlockNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<BlockNodeViewModel>
{
    /// <inheritdoc />
    protected override bool GetExecuteAsync( BlockNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }


    /// <inheritdoc />
    public override void Execute( BlockNodeViewModel contextViewModel, object? contextView )
    {
        base.Execute( contextViewModel, contextView );
    }
}
