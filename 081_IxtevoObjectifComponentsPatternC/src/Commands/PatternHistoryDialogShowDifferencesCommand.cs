/*
 * Opens a comparison of pattern history entries. The ElementHistoryEntryView of each selected
 * entry goes to XmiCompareService. The command is enabled only with one or two entries selected
 * and no revision command running.
 */
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PatternHistoryDialogShowDifferencesCommand : ViewModelCommand<PatternHistoryDialogModel>
    {
        public override void Execute(PatternHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is deferred, so the selection is read when XmiCompareService enumerates
            // it.
            var selectedElements = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, selectedElements, contextView);
        }

        public override bool CanExecute(PatternHistoryDialogModel contextViewModel)
        {
            if (contextViewModel is null)
            {
                return false;
            }

            // For example, with three entries selected, selectedCount is 3 and the command is
            // disabled; with zero it is also disabled.
            var selectedCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            return !(contextViewModel is null)
                && !contextViewModel.IsRevisionCommandWorking
                && ((selectedCount == 1) || (selectedCount == 2));
        }
    }
}
