using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the PersonaScenarioHistoryDialogShowDifferences mouse command
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PersonaScenarioHistoryDialogShowDifferencesCommand : ViewModelCommand<PersonaScenarioHistoryDialogModel>
	{
		/// <summary>
		/// The selected scenario history entries are passed lazily; the compare service enumerates
		/// them.
		/// </summary>
		public override void Execute(PersonaScenarioHistoryDialogModel contextViewModel, object contextView)
		{
            IEnumerable<ElementHistoryEntryViewModel> domainObjectHistory = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

            XmiCompareService.Execute(contextViewModel, domainObjectHistory, contextView);
        }

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute; otherwise, <c>false</c></returns>
        public override bool CanExecute(PersonaScenarioHistoryDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // The command is enabled only with one or two selected entries; no selection means
            // nothing to compare.
            int selectedItems = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
            // A revision command still in progress also disables the comparison.
            return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedItems == 1 || selectedItems == 2);
        }
	}
}
