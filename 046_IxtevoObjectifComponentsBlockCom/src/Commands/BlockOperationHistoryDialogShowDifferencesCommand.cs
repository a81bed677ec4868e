/*
 * Compares revisions from a block operation's history dialog by passing the element history entry
 * views of the selected entries to XmiCompareService. CanExecute allows this only when the dialog
 * exists, no revision command is running and exactly one or two entries are selected, so Execute
 * sees that number of entries.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{

    /// <summary>
    /// Command for showing differences in history
    /// </summary>
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRightAttribute(
      AccessKind.Read)]
    [IsSessionContextIndependent]
    public class BlockOperationHistoryDialogShowDifferencesCommand : ViewModelCommand<BlockOperationHistoryDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(BlockOperationHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is lazy: selection is read when the compare service enumerates it, not at
            // this line.
            var historyEntries =
           contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel, historyEntries, contextView);
        }

        /// <inheritdoc />
        public override bool CanExecute(BlockOperationHistoryDialogModel contextViewModel)
        {
            // The null check comes first because HistoryEntries is read on the next line.
            if (contextViewModel == null)
            {
                return false;
            }
            var selectedEntriesCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // For example, three selected entries give a count of 3 and disable the command, as do
            // zero.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedEntriesCount == 1 || selectedEntriesCount == 2);
        }
    }
}
