using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, opening a window the difference of the selected form head data history entries.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    public class FormControlHistoryViewShowDifferencesCommand : ViewModelCommand<FormControlHistoryViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormControlHistoryViewModel contextViewModel, object contextView)
        {
            // The query is deferred; the selection is read when the compare service enumerates it.
            var selectedEntries = contextViewModel.HistoryData.HistoryEntries
                .Where(vm => vm.IsSelected)
                .Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel.TopMostViewModel, contextViewModel, selectedEntries, contextView);
        }

        /// <summary>
        /// Determines whether the command can be executed in its current state and in the specified context.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        public override bool CanExecute(FormControlHistoryViewModel contextViewModel)
        {
            if (contextViewModel == null || contextViewModel.HistoryData == null)
            {
                return false;
            }

            var numberOfSelectedEntries = contextViewModel.HistoryData.HistoryEntries.Count(i => i.IsSelected);
            // One entry is compared against its predecessor or the current state, and two are
            // compared with each other; no selection or more than two disables the command.
            return numberOfSelectedEntries == 1 || numberOfSelectedEntries == 2;
        }
    }
}
