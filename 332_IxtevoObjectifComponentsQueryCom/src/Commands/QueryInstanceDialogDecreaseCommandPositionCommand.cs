using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Declares only position and access; the class body is empty.
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryInstanceDialogDecreaseCommandPositionCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
    }
}
