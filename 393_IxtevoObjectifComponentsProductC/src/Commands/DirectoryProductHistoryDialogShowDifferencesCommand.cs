/*
 * Compares the history entries selected in a DirectoryProductHistoryDialogModel by handing their
 * history entry views to XmiCompareService. CanExecute allows this only for one or two selected
 * entries while no revision command is running.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DirectoryProductHistoryDialogShowDifferencesCommand : ViewModelCommand<DirectoryProductHistoryDialogModel>
    {

        public override void Execute(DirectoryProductHistoryDialogModel contextViewModel, object contextView)
        {
            // The query is lazy: the IsSelected filter is evaluated when XmiCompareService
            // enumerates the sequence.
            var selectedHistoryEntries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, selectedHistoryEntries, contextView);
        }

        public override bool CanExecute(DirectoryProductHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Selection count decides enablement: 1 or 2 selected entries enable the command, 0 or
            // 3 disable it, and it is also disabled while IsRevisionCommandWorking is true.
            int numberOfSelectedHistoryEntries = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            bool enable = (contextViewModel != null) && !contextViewModel.IsRevisionCommandWorking &&
                (numberOfSelectedHistoryEntries == 1 || numberOfSelectedHistoryEntries == 2);
            return enable;
        }
    }
}
