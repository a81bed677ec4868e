/*
 * Read-access command on the document template history dialog that passes the selected history
 * entries to XmiCompareService to show their differences. It is enabled only while no revision
 * command is running and exactly one or two entries are selected.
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
  public class DocumentTemplateHistoryDialogShowDifferencesCommand : ViewModelCommand<DocumentTemplateHistoryDialogModel>
  {
    public override void Execute(DocumentTemplateHistoryDialogModel contextViewModel, object contextView)
    {
      // Where and Select are lazy, so the selection is read only when the compare service
      // enumerates it.
      var selectedHistoryEntries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
      XmiCompareService.Execute(contextViewModel, selectedHistoryEntries, contextView);
    }

    public override bool CanExecute(DocumentTemplateHistoryDialogModel contextViewModel)
    {
      if (contextViewModel == null)
      {
        return false;
      }

      var selectedHistoryEntriesCount = contextViewModel.HistoryEntries.Count(i => (i).IsSelected);
      // Example: three selected entries give false even with no revision command running; zero
      // selected also gives false.
      return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedHistoryEntriesCount == 1 || selectedHistoryEntriesCount == 2);
    }
  }
}
