/*
 * Reroutes the links attached to a standard port node through ReRouteNodeLinksCommand. Both
 * overrides just forward to the base class, so behaviour is entirely inherited.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;


#nullable enable

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;

/// <inheritdoc />
public class StandardPortNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<StandardPortNodeViewModel>
{
    /// <inheritdoc />
    protected override bool GetExecuteAsync( StandardPortNodeViewModel contextViewModel )
    {
        return base.GetExecuteAsync( contextViewModel );
    }


    /// <inheritdoc />
    public override void Execute( StandardPortNodeViewModel contextViewModel, object? contextView )
    {
        base.Execute( contextViewModel, contextView );
    }
}
