/*
 * Compares revisions in the resource pool history dialog. CanExecute allows the command only when
 * the dialog is not busy with a revision command and exactly one or two history entries are
 * selected. Execute takes the selected rows' ElementHistoryEntryView objects and passes them to
 * XmiCompareService.Execute together with the dialog and the view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	/// <summary>
	/// The command is tagged with Create access and, like the go-to-definition command, marked as
	/// independent of the session context.
	/// </summary>
	[CommandPositionAttribute(200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ResourcePoolHistoryDialogShowDifferencesCommand : ViewModelCommand<ResourcePoolHistoryDialogModel>
    {
        #region Override methods
        /// <summary>
        /// Ausführung.
        /// </summary>
        /// <param name="contextViewModel">Kontext-ViewModel.</param>
        /// <param name="contextView">Kontextansicht.</param>
        public override void Execute(ResourcePoolHistoryDialogModel contextViewModel, object contextView)
        {
            // The LINQ query is deferred, so the selection is read only when XmiCompareService
            // enumerates it, not at this line. Each selected row contributes its
            // ElementHistoryEntryView.
            IEnumerable<ElementHistoryEntryViewModel> selectedHistoryEntries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
            // The dialog model and the view are passed along with the entries, so the compare
            // service has the context it needs for display.
            XmiCompareService.Execute(contextViewModel, selectedHistoryEntries, contextView);
        }

        /// <summary>
        /// Kann ausgeführt werden.
        /// </summary>
        /// <param name="contextViewModel">Kontext.</param>
        /// <returns>Akzeptierung des Betriebs.</returns>
        public override bool CanExecute(ResourcePoolHistoryDialogModel contextViewModel)
        {
            // The null check comes first because HistoryEntries is read on the next line.
            if (contextViewModel == null) return false;

            // Count is compared against 1 or 2 below. For example, 0 or 3 selected rows disable
            // the command, as does a true IsRevisionCommandWorking, whatever the count.
            int numberOfSelectedEntries = contextViewModel.HistoryEntries.Count(item => item.IsSelected == true);
            return contextViewModel != null &&
                    contextViewModel.IsRevisionCommandWorking == false &&
                    (numberOfSelectedEntries == 1 || numberOfSelectedEntries == 2);
        }
        #endregion
    }
}
