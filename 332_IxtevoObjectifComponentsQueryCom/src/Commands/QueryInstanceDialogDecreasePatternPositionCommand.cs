using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Moves the selected pattern item one place up the list.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryInstanceDialogDecreasePatternPositionCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            var selectedItem = contextViewModel.PatternItems.FirstOrDefault(item => item.IsSelected);
            if (selectedItem == null)
                return;

            // The selected item swaps positions with the nearest position before it, and every
            // item at that position moves, as the property rows move; the last one in that
            // direction stays where it is.
            var neighbourPositions = contextViewModel.PatternItems.Where(item => item.Position < selectedItem.Position).Select(item => item.Position).ToList();
            if (neighbourPositions.Count == 0)
                return;

            long selectedPosition = selectedItem.Position;
            long neighbourPosition = neighbourPositions.Max();
            foreach (var neighbourItem in contextViewModel.PatternItems.Where(item => item.Position == neighbourPosition).ToList())
                neighbourItem.Position = selectedPosition;
            selectedItem.Position = neighbourPosition;
        }
    }
}
