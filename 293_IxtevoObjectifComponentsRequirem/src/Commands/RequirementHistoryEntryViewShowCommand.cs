using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Shows a past revision of a requirement read-only in a floating pane, starting from a history
	/// entry.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(200)]
	[IsSessionContextIndependent]
	public class RequirementHistoryEntryViewShowCommand : ProceedToNextViewCmd<RequirementHistoryEntryViewModel, RequirementDialogModel>
	{
		public override Boolean CanExecute(RequirementHistoryEntryViewModel contextViewModel)
		{
		    // Besides the base checks, the command is offered only when the session's
		    // CreateRevisions flag is set; the cast assumes the session info is a
		    // ObjectifSessionInfo.
		    return base.CanExecute(contextViewModel) &&
                   ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}

        /// <summary>
        /// Represents the QueryViewModelToProceed
        /// </summary>
        /// <param name="contextViewModel">RequirementHistoryEntryViewModel</param>
        /// <returns>RequirementDialogModel</returns>
        public override RequirementDialogModel QueryViewModelToProceed(RequirementHistoryEntryViewModel contextViewModel)
        {
            var viewModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel);
            // The dialog opened from a history entry is always read-only, so a past revision
            // cannot be edited through it.
            viewModel.IsReadOnly = true;
            return viewModel;
        }

		/// <summary>
		/// Represents the ShowView
		/// </summary>
		/// <param name="viewModelToShow">RequirementDialogModel</param>
		protected override void ShowView(RequirementDialogModel viewModelToShow)
		{
			// History views open floating rather than in the document host, so they stay apart
			// from the docked editors.
			WpfViewService.PaneService.OpenFloatingPane(viewModelToShow);
		}

    }
}
