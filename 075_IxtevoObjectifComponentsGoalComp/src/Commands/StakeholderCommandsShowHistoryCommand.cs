using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelCommand" />   which provides the command
    ///     for opening the history view for an model element represented by the <see cref="IViewModelCommand.DevianceContextEntityId">ContextEntityId</see>.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
    [CommandPosition(600)]
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    //--- End of Attribute Section ---
    public class StakeholderCommandsShowHistoryCommand : GenericProceedToNextViewCmd<StakeholderHistoryDialogModel>
    {
        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---
        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Pass-through; the base calls QueryViewModelToProceed and then ShowView.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        ///     Creates a view model instance and performs a browser interaction via browser service to populate its properties
        /// </summary>
        public override StakeholderHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The base creates and fills the dialog model; a null result is returned as is.
            var viewModel = base.QueryViewModelToProceed(contextViewModel);

            // For a live stakeholder the history is returned as is; only a revision id leads to a
            // highlighted entry.
            if (viewModel == null || !(DevianceContextEntityId is RevisionEntityId revisionEntityId)) return viewModel;

            // Marks the newest history entry that comes before the given revision, so the user can
            // see where that revision sits in the history.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(viewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);
            return viewModel;
        }

        /// <summary>
        ///     Proceed with given view model - show the next view, e.g. an possible result dialog
        /// </summary>
        protected override void ShowView(StakeholderHistoryDialogModel viewModelToShow)
        {
            // A null model shows nothing.
            if (viewModelToShow == null) return;
            ViewService.ShowDialog(viewModelToShow, null, null, (r) =>
            {
                // The dialog model is released from the factory once the dialog closes.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }


        #endregion

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // History is offered only when the session allows revisions, as with the create
            // revision command.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        //--- End of Additional Code Section ---
    }
}
