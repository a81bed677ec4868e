/*
 * Shows the history dialog of a test case or test case revision. QueryViewModelToProceed gets the
 * dialog model from the base class. When the deviance context is a revision, it also highlights
 * the newest history entry from before that revision. ShowView then opens the model as a dialog
 * and removes it from the view model factory once the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(1600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class TestCaseCommandsShowHistoryCommand : GenericProceedToNextViewCmd<TestCaseHistoryDialogModel> {
        public override void Execute(ViewModel contextViewModel, object contextView) { base.Execute(contextViewModel, contextView); }
        public override TestCaseHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel) {
            var viewModelToShow = base.QueryViewModelToProceed(contextViewModel);
            var devianceContextRevisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
            // The model is returned without any highlighting when there is no model, or when the
            // context is not a RevisionEntityId, in which case the as cast gives null.
            if (viewModelToShow == null || devianceContextRevisionEntityId == null) { return viewModelToShow; }
            HistoryDialogService.HighlightNewestEntryBeforeRevision(viewModelToShow.HistoryEntries.Select(he => he.ElementHistoryEntryView), devianceContextRevisionEntityId);
            return viewModelToShow;
        }
        protected override void ShowView(TestCaseHistoryDialogModel viewModelToShow) {
            if (viewModelToShow == null) { return; }
            ViewModelService.ViewService.ShowDialog(viewModelToShow, callback: result => {
                // The model is removed in the close callback whatever the dialog result is.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
        /// <summary>
        /// Offered only when the session's CreateRevisions flag is set.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel) { return base.CanExecute(contextViewModel) && ((Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions; }
    }
}
