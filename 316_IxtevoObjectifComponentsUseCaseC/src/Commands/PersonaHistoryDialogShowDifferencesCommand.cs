using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the PersonaHistoryDialogShowDifferences mouse command
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PersonaHistoryDialogShowDifferencesCommand : ViewModelCommand<PersonaHistoryDialogModel>
	{
		/// <summary>
		/// Builds the comparison input from the selected persona history entries only, in list
		/// order.
		/// </summary>
		public override void Execute(PersonaHistoryDialogModel contextViewModel, object contextView)
		{
            IEnumerable<ElementHistoryEntryViewModel> domainObjectHistory = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel, domainObjectHistory, contextView);
        }

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute; otherwise, <c>false</c></returns>
        public override bool CanExecute(PersonaHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // Allowed selections: 1 or 2. For example, with 3 of 10 entries selected, the command
            // is disabled.
            int selectedItems = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // IsRevisionCommandWorking keeps the compare from starting while a revision operation
            // is still running.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedItems == 1 || selectedItems == 2);
        }
    }
}
