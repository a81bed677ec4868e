/*
 * Internal description of a command as a context menu entry: its names, group, ordering weights,
 * required access kind, top-level flag and the types it is created for.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ContextMenu
{
    internal interface IContextMenuCommandItem
    {
        string Name { get; }
        string DisplayName { get; }
        string ContextMenuGroup { get; }
        long ContextMenuWeight { get; }
        long ContextMenuGroupWeight { get; }
        AccessKind RequiredAccessKind { get; }
        bool IsTopLevelCommand { get; }
        IList<CommandCreatingType> CreatingTypes { get; }
    }
}
