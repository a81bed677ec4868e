using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Moves the selected command item one place down the list; it shares position 1400 with the
    /// context element command.
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryInstanceDialogIncreaseCommandPositionCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            var selectedItem = contextViewModel.CommandItems.FirstOrDefault(item => item.IsSelected);
            if (selectedItem == null)
                return;

            // The selected item swaps positions with the nearest position after it, and every
            // item at that position moves, as the property rows move; the last one in that
            // direction stays where it is.
            var neighbourPositions = contextViewModel.CommandItems.Where(item => item.Position > selectedItem.Position).Select(item => item.Position).ToList();
            if (neighbourPositions.Count == 0)
                return;

            long selectedPosition = selectedItem.Position;
            long neighbourPosition = neighbourPositions.Min();
            foreach (var neighbourItem in contextViewModel.CommandItems.Where(item => item.Position == neighbourPosition).ToList())
                neighbourItem.Position = selectedPosition;
            selectedItem.Position = neighbourPosition;
        }
    }
}
