/*
 * Offers a diff between revisions of a planned system from its history dialog. The command is
 * enabled for exactly one or two selected history entries while IsRevisionCommandWorking is false.
 * Execute sends the selected entries' ElementHistoryEntryView objects, together with the dialog
 * model and view, to XmiCompareService.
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
    public class PlannedSystemHistoryDialogShowDifferencesCommand : ViewModelCommand<PlannedSystemHistoryDialogModel>
    {
        public override void Execute(PlannedSystemHistoryDialogModel contextViewModel, Object contextView)
        {            
            var entryViewModels = from entry in contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
                                  select entry.ElementHistoryEntryView;            

            XmiCompareService.Execute(contextViewModel, entryViewModels, contextView);            
        }

        public override bool CanExecute(PlannedSystemHistoryDialogModel contextViewModel)
        {
            // A null dialog disables the command before HistoryEntries is touched.
            if (contextViewModel == null) return false;

            // Zero selected entries also disables it, since 0 is neither 1 nor 2.
            var selected = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            return contextViewModel != null 
                   && !contextViewModel.IsRevisionCommandWorking
                   && (selected == 1 || selected == 2);
        }
    }
}
