/*
 * Offers a popup command that removes a test case symbol from a diagram, reusing DeleteViewCmd for
 * execution, the async choice and the CanExecute check. Only the confirmation texts are
 * customised. Each reads a localized string and falls back to English when the lookup returns a
 * value starting with "@". The question is formatted with the test case's name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [PopupCommand]
    [CommandPosition(1400)]
    public class TestCaseNodeViewRemoveSymbolCommand : DeleteViewCmd<TestCaseNodeViewModel>
    {
        #region ViewCommand
        protected override bool GetExecuteAsync(TestCaseNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(TestCaseNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        #endregion

        #region DeleteViewCmd
        protected override string GetConfirmCaption(TestCaseNodeViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("TestCaseNodeViewRemoveSymbolCommand_ConfirmCaption");
            // Fallback caption used when the localized lookup yields an "@"-prefixed value.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(TestCaseNodeViewModel contextViewModel, object contextView)
        {
            string msg = LocalizationService.Localize("TestCaseNodeViewRemoveSymbolCommand_ConfirmQuestion");
            if (msg.StartsWith("@"))
            {
                // A localized text may leave out {0}; a placeholder index above 0 would make
                // string.Format throw FormatException, since only one argument is passed.
                msg = "Do you really want to delete {0}?";
            }
            // The name comes from the node's TestCase, so TestCase must be set when the question
            // is built.
            msg = string.Format(msg, contextViewModel.TestCase.Name);
            return msg;
        }
        #endregion

        public override void Execute(TestCaseNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
