/*
 * Compares revision history entries selected in a project history dialog. CanExecute allows the
 * command only when one or two entries are selected and no revision command is running. Execute
 * passes the history entry views of the selected rows, together with the dialog model and its
 * view, to XmiCompareService.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [IsSessionContextIndependent]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectHistoryDialogShowDifferencesCommand : ViewModelCommand<ProjectHistoryDialogModel>
    {
        public override void Execute(ProjectHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is lazy. Selection state is read when the sequence is enumerated, not at
            // this line.
            var entries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
                .Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, entries, contextView);
        }

        public override bool CanExecute(ProjectHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            // Example: zero or three selected entries disable the command; one or two enable it.
            // The repeated null check below can never fail after the early return.
            var selectedCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking &&
                   (selectedCount == 1 || selectedCount == 2);
        }
    }
}
