/*
 * Lets the user pick diagrams related to the source test case of a verifying entry. Execute
 * queries a selection dialog for SourceTestCaseId and shows it if one was returned. On Yes or OK
 * with a last opened diagram, that diagram is written into the parent view model through
 * reflection, so the parent can be of any type. The selection dialog model is always removed from
 * the factory afterwards.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class VerifyingTestCaseViewGotoDiagramsCommand : ViewModelCommand<VerifyingTestCaseViewModel>
    {
        /// <inheritdoc />
		public override void Execute(VerifyingTestCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(VerifyingTestCaseViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceTestCaseId);
        }

        private void ShowView(VerifyingTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                // Without a selection dialog model nothing is shown and nothing is removed from
                // the factory.
                return;
            }

            ViewService.ShowDialog(viewModelToShow, null, null, dialogResult => OnDialogClosed(contextViewModel, viewModelToShow, dialogResult));
        }

        private void OnDialogClosed(VerifyingTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            if ((dialogResult == DialogResult.Yes || dialogResult == DialogResult.OK)
                && viewModelToShow.LastOpenedDiagram != null)
            {
                // The parent must have a public property named LastOpenedDiagram. GetProperty
                // returns null otherwise, and the SetValue call then throws.
                var viewDataProperty = contextViewModel.ParentViewModel.GetType().GetProperty("LastOpenedDiagram");
                viewDataProperty.SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
            }

            // Runs for every dialog result, including cancel, so the selection model never stays
            // in the factory after closing.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
