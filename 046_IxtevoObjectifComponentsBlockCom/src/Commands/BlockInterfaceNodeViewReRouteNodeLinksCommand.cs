/*
 * Reroutes the links attached to a block interface node using ReRouteNodeLinksCommand. Both
 * overrides only forward to the base class, so all behaviour is inherited.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;


#nullable enable

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

/// <inheritdoc />
public class BlockInterfaceNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<BlockInterfaceNodeViewModel>
{
    /// <inheritdoc />
    protected override bool GetExecuteAsync( BlockInterfaceNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }

    /// <inheritdoc />
    public override void Execute( BlockInterfaceNodeViewModel contextViewModel, object? contextView )
    {
        base.Execute( contextViewModel, contextView );
    }
}
