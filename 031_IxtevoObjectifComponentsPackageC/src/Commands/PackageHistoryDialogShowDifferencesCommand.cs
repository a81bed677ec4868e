/*
 * Compares package history entries. CanExecute enables the command only for a non-null dialog that
 * has no revision command working and exactly one or two selected entries. Execute maps each
 * selected PackageHistoryEntryViewModel to its ElementHistoryEntryView and hands them to
 * XmiCompareService along with the dialog and the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(200)]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   [IsSessionContextIndependentAttribute]
   public class PackageHistoryDialogShowDifferencesCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<PackageHistoryDialogModel> {
      public override void Execute(PackageHistoryDialogModel contextViewModel, object contextView) {
         // This is a deferred query, so the selection is read when XmiCompareService enumerates
         // it, not at this line.
         IEnumerable<ElementHistoryEntryViewModel> selectedEntries = (
             from vm in contextViewModel.HistoryEntries
             where vm.IsSelected
             select vm).Select<PackageHistoryEntryViewModel, ElementHistoryEntryViewModel>(c => c.ElementHistoryEntryView);
         XmiCompareService.Execute(contextViewModel, selectedEntries, contextView);
      }

      public override bool CanExecute(PackageHistoryDialogModel contextViewModel) {
         // A null dialog disables the command before HistoryEntries is touched.
         if(contextViewModel == null) {
            return false;
         }
         // Counts the selected entries. For example, three selections give 3 and disable the
         // command, while one or two enable it and zero disables it.
         int selectionCount = contextViewModel.HistoryEntries.Count(i => {
            return i.IsSelected;
         });
         // A revision command that is still working blocks the comparison even when the selection
         // count is valid.
         return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectionCount == 1 || selectionCount == 2);
      }
   }
}
