/*
 * Compares selected history entries of a state machine by passing their element history views to
 * the XMI compare service. The command is enabled only when one or two entries are selected and no
 * revision command is running.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineHistoryDialogShowDifferencesCommand.</summary>
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ProcessStateMachineHistoryDialogShowDifferencesCommand : ViewModelCommand<ProcessStateMachineHistoryDialogModel>
		{
		/// <see cref="ViewModelCommand{T}.Execute"/>
		public override void Execute(ProcessStateMachineHistoryDialogModel contextViewModel, object contextView)
			{
			// LINQ defers this query, so the selection is read only when the compare service
			// enumerates it.
			var viewModels = contextViewModel.HistoryEntries.Where(vm => vm.IsSelected)
				.Select(c=> c.ElementHistoryEntryView);

			// Passes the dialog, the selected history views and the view to the compare service.
			XmiCompareService.Execute(contextViewModel, viewModels, contextView);
			}

		/// <see cref="ViewModelCommand{T}.CanExecute"/>
		public override bool CanExecute(ProcessStateMachineHistoryDialogModel contextViewModel)
			{
			// Tested first because the count below dereferences the model.
			if (contextViewModel == null)
				{
				return false;
				}
			// Counts selected entries across all history entries.
			var selectedItemCount = contextViewModel.HistoryEntries.Count(i => i.IsSelected);
			// One or two selected entries enable the command. Zero, or for example three, disable
			// it, as does a running revision command.
			return contextViewModel != null
				   && !contextViewModel.IsRevisionCommandWorking
			       && (selectedItemCount == 1 || selectedItemCount == 2);
			}
		}
}
