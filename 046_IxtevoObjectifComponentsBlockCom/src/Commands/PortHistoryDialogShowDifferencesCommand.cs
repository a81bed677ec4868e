/*
 * Compares entries chosen in a port history dialog. Execute passes the ElementHistoryEntryView of
 * each selected entry, together with the dialog model and view, to XmiCompareService. CanExecute
 * allows this only when one or two entries are selected and no revision command is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PortHistoryDialogShowDifferencesCommand : ViewModelCommand<PortHistoryDialogModel>
    {
        public override void Execute(PortHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is lazy, so the selection is read when the compare service enumerates it.
            IEnumerable<ElementHistoryEntryViewModel> historyEntryViewModels = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, historyEntryViewModels, contextView);
        }

        public override bool CanExecute(PortHistoryDialogModel contextViewModel)
        {
            // A null model yields -1, which fails the count test below; for example, three
            // selected entries gives 3, which also returns false.
            int selectedItems = contextViewModel?.HistoryEntries.Count(i => i.IsSelected) ?? -1;
            return contextViewModel != null
                && !contextViewModel.IsRevisionCommandWorking
                && (selectedItems == 1 || selectedItems == 2);
        }
    }
}
