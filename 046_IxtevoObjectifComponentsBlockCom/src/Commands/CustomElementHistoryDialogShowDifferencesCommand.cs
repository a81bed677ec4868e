/*
 * Opens an XMI comparison for the entries selected in a custom element history dialog. The command
 * is enabled only when one or two entries are selected and no revision command is running. Execute
 * passes the ElementHistoryEntryView of each selected entry to XmiCompareService.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Open Compare dialog
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	[CommandPosition(200)]
	public class CustomElementHistoryDialogShowDifferencesCommand : ViewModelCommand<CustomElementHistoryDialogModel>
	{
		public override void Execute(CustomElementHistoryDialogModel contextViewModel, object contextView)
		{
			var entries = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);

			XmiCompareService.Execute(contextViewModel, entries, contextView);
		}

		public override bool CanExecute(CustomElementHistoryDialogModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}

			// For example, three selected entries give a count of 3 and disable the command, and
			// so does a count of 0.
			var selectedEntries = contextViewModel.HistoryEntries.Count(i => i.IsSelected);

			return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedEntries == 1 || selectedEntries == 2);
		}
	}
}
