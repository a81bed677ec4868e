/*
 * Compares revisions of a system context rule picked in its history dialog, listed at position 200
 * rather than the 300 used by the sibling history commands. Execute passes the
 * ElementHistoryEntryView of each selected history entry to XmiCompareService. CanExecute requires
 * one or two selections and IsRevisionCommandWorking to be false.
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
    [CommandPositionAttribute(200)]
    [IsSessionContextIndependent]
    public class SystemContextRuleHistoryDialogShowDifferencesCommand : ViewModelCommand<SystemContextRuleHistoryDialogModel>
    {
        public override void Execute(SystemContextRuleHistoryDialogModel contextViewModel, Object contextView)
        {            
            var entryViewModels = from entry in contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
                                  select entry.ElementHistoryEntryView;            

            XmiCompareService.Execute(contextViewModel, entryViewModels, contextView);            
        }

        public override bool CanExecute(SystemContextRuleHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null) return false;

            // Counts only entries with IsSelected set, so four selected entries give 4 and disable
            // the command.
            var selected = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            return contextViewModel != null 
                   && !contextViewModel.IsRevisionCommandWorking
                   && (selected == 1 || selected == 2);
        }
    }
}
