/*
 * Opens a test case history entry as a read-only test case dialog in a floating pane.
 * QueryViewModelToProceed sets IsReadOnly on the fetched dialog model before ShowView receives it,
 * and CanExecute also requires the session to create revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class TestCaseHistoryEntryViewShowCommand : ProceedToNextViewCmd<TestCaseHistoryEntryViewModel, TestCaseDialogModel>
	{
		public override bool CanExecute(TestCaseHistoryEntryViewModel contextViewModel)
		{
			// The direct cast throws if SessionInfo is not an ObjectifSessionInfo; the && skips it
			// when the base check already fails.
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)(object)ViewModelService.SessionInfo).CreateRevisions;
		}

		public override TestCaseDialogModel QueryViewModelToProceed(TestCaseHistoryEntryViewModel contextViewModel)
		{
			TestCaseDialogModel testCaseDialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel, 0);
			testCaseDialogModel.IsReadOnly = true;
			return testCaseDialogModel;
		}

		protected override void ShowView(TestCaseDialogModel viewModelToShow)
		{
			WpfViewService.PaneService.OpenFloatingPane((ViewModel)(object)viewModelToShow, false, null);
		}
	}
}
