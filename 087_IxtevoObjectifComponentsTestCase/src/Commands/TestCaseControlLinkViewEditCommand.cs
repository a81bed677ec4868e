/*
 * Edits a test case control link through a TestCaseControlLinkDialogModel dialog. The
 * UpdateViewWithDialogCmd base class owns the flow: choosing async, executing, and preparing the
 * dialog.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2500)]
    public class TestCaseControlLinkViewEditCommand :
    UpdateViewWithDialogCmd<TestCaseControlLinkViewModel, TestCaseControlLinkDialogModel>
    {
        protected override bool GetExecuteAsync(TestCaseControlLinkViewModel contextViewModel, TestCaseControlLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(TestCaseControlLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// This passes straight to the base setup. Any dialog fields that must be filled from the
        /// link before it opens would be set here.
        /// </summary>
        protected override void SetupDialog(TestCaseControlLinkViewModel contextViewModel, TestCaseControlLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
        }
    }
}
