/*
 * Lets the user pick diagrams related to the requirement of a verify relationship. Execute queries
 * a selection dialog for the RequirementId, shows it, and when it closes with Yes or OK copies the
 * last opened diagram onto the parent test case dialog. The selection dialog model is always
 * removed from the factory afterwards.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class TestCaseVerifyReqRshpViewGotoDiagramsCommand : ViewModelCommand<TestCaseVerifyReqRshpViewModel>
    {
        /// <inheritdoc />
		public override void Execute(TestCaseVerifyReqRshpViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(TestCaseVerifyReqRshpViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.RequirementId);
        }

        private void ShowView(TestCaseVerifyReqRshpViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                // A null query result means there is nothing to show, so no dialog opens.
                return;
            }

            ViewService.ShowDialog(viewModelToShow, null, null, dialogResult => OnDialogClosed(contextViewModel, viewModelToShow, dialogResult));
        }

        private void OnDialogClosed(TestCaseVerifyReqRshpViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Cancel or any other result leaves the parent untouched, as does a confirmed dialog
            // with no opened diagram.
            if ((dialogResult == DialogResult.Yes || dialogResult == DialogResult.OK)
                && viewModelToShow.LastOpenedDiagram != null)
            {
                // A direct cast, so the parent must be a TestCaseDialogModel. Any other parent
                // type throws InvalidCastException.
                var relationView = (TestCaseDialogModel)contextViewModel.ParentViewModel;
                relationView.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // Runs for every dialog result, so the selection model never stays in the factory
            // after closing.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
