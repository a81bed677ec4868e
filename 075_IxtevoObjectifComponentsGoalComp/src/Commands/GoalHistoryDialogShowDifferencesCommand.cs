/*
 * Compares selected revisions in a goal's history dialog. CanExecute enables the command only when
 * one or two history entries are selected and no revision command is running. Execute collects the
 * ElementHistoryEntryView of each selected entry and passes them, with the dialog and view, to
 * XmiCompareService.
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
    public class GoalHistoryDialogShowDifferencesCommand : ViewModelCommand<GoalHistoryDialogModel>
    {
        public override void Execute(GoalHistoryDialogModel contextViewModel, Object contextView)
        {            
            // This is a deferred LINQ query, so the selection is read when XmiCompareService
            // enumerates it, not here.
            var entryViewModels = from entry in contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
                                  select entry.ElementHistoryEntryView;            

            XmiCompareService.Execute(contextViewModel, entryViewModels, contextView);            
        }

        public override bool CanExecute(GoalHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null) return false;

            // Example: three selected entries give 3, which fails the one-or-two test and disables
            // the command.
            var selected = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            return contextViewModel != null 
                   && !contextViewModel.IsRevisionCommandWorking
                   && (selected == 1 || selected == 2);
        }
    }
}
