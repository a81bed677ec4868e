/*
 * Read-access command on the document history dialog that hands the selected history entries to
 * XmiCompareService to show their differences. It is enabled only while no revision command is
 * running and exactly one or two entries are selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(400)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class DocumentHistoryDialogShowDifferencesCommand : ViewModelCommand<DocumentHistoryDialogModel>
  {
    public override void Execute(DocumentHistoryDialogModel contextViewModel, object contextView)
    {
      // Where and Select are lazy, so the selection is read only when the compare service
      // enumerates the sequence.
      var selectedHistoryEntries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
      XmiCompareService.Execute(contextViewModel, selectedHistoryEntries, contextView);
    }

    public override bool CanExecute(DocumentHistoryDialogModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }

      var selectedHistoryEntriesCount = contextViewModel.HistoryEntries.Count(i => (i).IsSelected);
      // Example: three selected entries give false even when no revision command is running; zero
      // selected also gives false.
      return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedHistoryEntriesCount == 1 || selectedHistoryEntriesCount == 2);
    }
  }
}
