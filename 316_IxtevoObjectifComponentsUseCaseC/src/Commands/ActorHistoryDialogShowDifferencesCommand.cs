using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the ActorHistoryDialogShowDifferences mouse command
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActorHistoryDialogShowDifferencesCommand : ViewModelCommand<ActorHistoryDialogModel>
	{
		/// <summary>
		/// Only selected entries reach the compare service, and CanExecute limits them to one or
		/// two.
		/// </summary>
		public override void Execute(ActorHistoryDialogModel contextViewModel, object contextView)
		{
            IEnumerable<ElementHistoryEntryViewModel> domainObjectHistory = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel, domainObjectHistory, contextView);
        }

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute; otherwise, <c>false</c></returns>
        public override bool CanExecute(ActorHistoryDialogModel contextViewModel)
		{
            if (contextViewModel == null)
            {
                return false;
            }

            // Count walks all entries on each CanExecute query, so the cost grows with the history
            // length.
            int selectedItems = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // A running revision command disables the compare, and so does any selection count
            // other than 1 or 2.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedItems == 1 || selectedItems == 2);
        }
    }
}
