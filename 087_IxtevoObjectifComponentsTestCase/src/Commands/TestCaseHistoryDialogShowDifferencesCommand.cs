/*
 * Starts a comparison of the history entries selected in a test case history dialog. CanExecute
 * enables the command only while no revision command is working and only when one or two entries
 * are selected. Execute hands the ElementHistoryEntryView objects of the selected entries to
 * XmiCompareService.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class TestCaseHistoryDialogShowDifferencesCommand : ViewModelCommand<TestCaseHistoryDialogModel>
	{
		public override void Execute(TestCaseHistoryDialogModel contextViewModel, object contextView)
		{
			// The query is deferred, so the selection is read when XmiCompareService enumerates
			// it, not here.
			IEnumerable<ElementHistoryEntryViewModel> selectedHistoryEntries = from item in contextViewModel.HistoryEntries
				where item.IsSelected
				select item.ElementHistoryEntryView;
			XmiCompareService.Execute(contextViewModel, selectedHistoryEntries, contextView);
		}

		public override bool CanExecute(TestCaseHistoryDialogModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;
			int selectedHistoryEntries = contextViewModel.HistoryEntries.Count((TestCaseHistoryEntryViewModel i) => i.IsSelected);
			// With three entries selected, the count is 3 and the command stays disabled.
			return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && (selectedHistoryEntries == 1 || selectedHistoryEntries == 2);
		}
	}
}
