using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>The block history show differences command.</summary>
    [CommandPosition(300), CommandRequiredAccessRight(AccessKind.Read), IsSessionContextIndependent]
    public class BlockHistoryDialogShowDifferencesCommand : ViewModelCommand<BlockHistoryDialogModel>
    {

        /// <summary>
        /// The execute override.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(BlockHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is lazy, so selection is read when the compare service enumerates it;
            // CanExecute allows only one or two selected entries.
            var elementHistories = contextViewModel.HistoryEntries
                .Where(vm => vm.IsSelected)
                .Select(c => c.ElementHistoryEntryView);

            // One selected entry or two selected entries are passed through, so the service must
            // handle both counts.
            XmiCompareService.Execute(contextViewModel, elementHistories, contextView);
        }
        /// <summary>
        /// Method to check wheater command can be executed or not.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <returns>True if command can be executed.</returns>
        public override bool CanExecute(BlockHistoryDialogModel contextViewModel)
        {
            // Returns early so that counting history entries below never runs on a null model.
            if (contextViewModel == null)
                {
                    return false;
                }

            // Counts the selected entries; for example, three selected entries make the command
            // unavailable.
            var selectedItemsCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // Also disabled while a revision command is running, so that two compares cannot
            // overlap.
            return contextViewModel != null
                && !contextViewModel.IsRevisionCommandWorking
                && (selectedItemsCount == 1 || selectedItemsCount == 2);
        }
    }
}
