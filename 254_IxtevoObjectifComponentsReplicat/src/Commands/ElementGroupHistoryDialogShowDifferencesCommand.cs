/*
 * Lets the element group history dialog compare history entries through XmiCompareService.
 * CanExecute enables the command only when one or two rows are selected and no revision command is
 * running. Execute then passes the selected rows to the compare service.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    public class ElementGroupHistoryDialogShowDifferencesCommand : ViewModelCommand<ElementGroupHistoryDialogModel>
    {
        public override void Execute(ElementGroupHistoryDialogModel contextViewModel, object contextView)
        {
            // Rows are filtered by IsSelected, but the service gets each row's wrapped
            // ElementHistoryEntryView rather than the row itself.
            IEnumerable<ElementHistoryEntryViewModel> historyEntryViewModels =
                from vm in contextViewModel.HistoryEntries where vm.IsSelected select vm.ElementHistoryEntryView;
            XmiCompareService.Execute(contextViewModel, historyEntryViewModels, contextView);
        }

        public override bool CanExecute(ElementGroupHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            int selectedElementHistoryEntryCount =
                contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            // Three selected rows, or none, give a count outside 1..2 and disable the command, as
            // does a revision command still working.
            return contextViewModel != null &&
                   !contextViewModel.IsRevisionCommandWorking &&
                   (selectedElementHistoryEntryCount == 1 || selectedElementHistoryEntryCount == 2);
        }
    }
}
