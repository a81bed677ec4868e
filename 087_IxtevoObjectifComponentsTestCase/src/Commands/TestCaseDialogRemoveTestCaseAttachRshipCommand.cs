/*
 * Removes the file product attachment currently selected in the test case dialog, and is enabled
 * only while a selection exists.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class TestCaseDialogRemoveTestCaseAttachRshipCommand : ViewModelCommand<TestCaseDialogModel> {
        /// <summary>
        /// Execute checks the selection again, so calling it with nothing selected does nothing.
        /// </summary>
        public override void Execute(TestCaseDialogModel contextViewModel, object contextView) { if (contextViewModel.SelectedFileProduct != null) { contextViewModel.RemoveItemFromChildTestCaseAttachRships(contextViewModel.SelectedFileProduct); } }
        public override bool CanExecute(TestCaseDialogModel contextViewModel) { return base.CanExecute(contextViewModel) && contextViewModel.SelectedFileProduct != null; }
    }
}
