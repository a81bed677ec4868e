using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Declares only position and access; it shares position 1400 with the context element command.
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryInstanceDialogIncreaseCommandPositionCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
    }
}
