/*
 * Shows the history dialog for a state machine or one of its revisions. QueryViewModelToProceed
 * takes the base dialog model and, when the context entity is a revision, highlights the newest
 * history entry before that revision. ShowView opens the dialog without an owner view and removes
 * its model from the factory once the dialog closes. The command is offered only when the base
 * check passes and the session allows creating revisions.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Linq;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	using Ixtevo.RiaFramework.RiaXamlView;

	/// <summary>
	/// Shows the history of the state machine.
	/// </summary>
	[CommandPosition(600)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[GenericeCommandForEntityType(typeof(IStateMachineRevision))]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class StateMachineCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ProcessStateMachineHistoryDialogModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <inheritdoc />
		public override ProcessStateMachineHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var viewModelToShow = base.QueryViewModelToProceed(contextViewModel);

			// A null model or a context entity that is not a revision skips highlighting; the
			// pattern match also binds the revision id used below.
			if (viewModelToShow == null || !(this.DevianceContextEntityId is RevisionEntityId contextRevisionEntityId))
			{
				return viewModelToShow;
			}

			// Highlight the newest history entry before the context revision.
			HistoryDialogService.HighlightNewestEntryBeforeRevision(
				viewModelToShow.HistoryEntries.Select(he => he.ElementHistoryEntryView), contextRevisionEntityId);

			return viewModelToShow;
		}

		protected override void ShowView(ProcessStateMachineHistoryDialogModel viewModelToShow)
		{
			// A null model, for example from the base query, means that no dialog is shown at all.
			if (viewModelToShow == null)
			{
				return;
			}

			// The close callback removes the dialog model from the factory whatever the dialog
			// result is.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
		}

		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// revisioning rights:
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}

		#endregion
	}
}
