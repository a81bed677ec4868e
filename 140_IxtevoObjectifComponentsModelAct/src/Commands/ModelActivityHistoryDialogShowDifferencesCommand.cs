/*
 * Compares one or two selected history entries of a model activity history dialog by handing their
 * element history views to XmiCompareService.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    // ReSharper disable once InconsistentNaming
    public class ModelActivityHistoryDialogShowDifferencesCommand : ViewModelCommand<ModelActivityHistoryDialogModel>
    {
        public override void Execute(ModelActivityHistoryDialogModel contextViewModel, object contextView)
        {
            // A deferred LINQ query, so the selection is read when XmiCompareService enumerates
            // it, not at this line.
            var elementHistoryEntryViewModels = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, elementHistoryEntryViewModels, contextView);
        }

        public override bool CanExecute(ModelActivityHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            var countOfSelectedItems = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // Enabled only for one or two selected entries and while no revision command is
            // working; for example three selected entries, or none, give false.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (countOfSelectedItems == 1 || countOfSelectedItems == 2);
        }
    }
}
