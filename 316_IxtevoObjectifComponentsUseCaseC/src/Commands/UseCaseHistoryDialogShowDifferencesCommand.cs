using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the UseCaseHistoryDialogShowDifferences mouse command
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseHistoryDialogShowDifferencesCommand : ViewModelCommand<UseCaseHistoryDialogModel>
	{
		/// <summary>
		/// Only the selected history entries are passed to the XMI compare service. One entry
		/// compares with its neighbour state, and two entries compare with each other.
		/// </summary>
		public override void Execute(UseCaseHistoryDialogModel contextViewModel, object contextView)
		{
            IEnumerable<ElementHistoryEntryViewModel> domainObjectHistory = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel, domainObjectHistory, contextView);
        }

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute; otherwise, <c>false</c></returns>
        public override bool CanExecute(UseCaseHistoryDialogModel contextViewModel)
		{
		    if (contextViewModel == null)
		    {
		        return false;
		    }

            // Exactly one or two selections enable the command; zero or three or more disable it.
            int selectedItems = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // The command is also disabled while a revision command on the dialog is still
            // running.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedItems == 1 || selectedItems == 2);
        }
	}
}
