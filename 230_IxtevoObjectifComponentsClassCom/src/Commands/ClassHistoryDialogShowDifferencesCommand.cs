/*
 * Compares the history entries the user has selected in a class history dialog. Execute passes the
 * views of the selected entries to the XMI compare service. CanExecute allows this only for one or
 * two selected entries, and only while no revision command is running.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassHistoryDialogShowDifferencesCommand" />
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ClassHistoryDialogShowDifferencesCommand : ViewModelCommand<ClassHistoryDialogModel>
    {
        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ClassHistoryDialogModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ClassHistoryDialogModel contextViewModel, object contextView)
        {
            // Where and Select are deferred, so the selection is read when the compare service
            // enumerates the sequence.
            var entriesToCompare = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            XmiCompareService.Execute(contextViewModel, entriesToCompare, contextView);
        }

        /// <summary>
        /// The CanExecute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ClassHistoryDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool CanExecute(ClassHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Counts the selected entries; three selections give 3 and disable the command, as do
            // zero selections.
            int selectedCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

            // The command also stays disabled while a revision command is working on the dialog.
            return contextViewModel != null
                   && !contextViewModel.IsRevisionCommandWorking
                   && (selectedCount == 1 || selectedCount == 2);
        }
    }
}
