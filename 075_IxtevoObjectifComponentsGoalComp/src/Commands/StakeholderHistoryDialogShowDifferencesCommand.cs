/*
 * Compares stakeholder revisions chosen in the stakeholder history dialog. Only the entries
 * flagged IsSelected are used: CanExecute accepts one or two of them and refuses while a revision
 * command is working. Execute maps each selected entry to its ElementHistoryEntryView and hands
 * the sequence to XmiCompareService.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(300)]
    [IsSessionContextIndependent]
    public class StakeholderHistoryDialogShowDifferencesCommand : ViewModelCommand<StakeholderHistoryDialogModel>
    {
        public override void Execute(StakeholderHistoryDialogModel contextViewModel, Object contextView)
        {            
            // The query isn't materialized; its items are produced only when the compare service
            // enumerates it.
            var entryViewModels = from entry in contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
                                  select entry.ElementHistoryEntryView;            

            XmiCompareService.Execute(contextViewModel, entryViewModels, contextView);            
        }

        public override bool CanExecute(StakeholderHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null) return false;

            // Example: two selected entries with no revision command working give true.
            var selected = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            return contextViewModel != null 
                   && !contextViewModel.IsRevisionCommandWorking
                   && (selected == 1 || selected == 2);
        }
    }
}
