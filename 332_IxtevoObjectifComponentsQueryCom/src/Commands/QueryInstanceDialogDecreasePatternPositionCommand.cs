using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Declares the command with no behaviour of its own; everything comes from the base class.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryInstanceDialogDecreasePatternPositionCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
    }
}
