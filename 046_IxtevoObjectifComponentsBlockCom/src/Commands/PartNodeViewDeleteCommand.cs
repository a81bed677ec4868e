/*
 * Deletes the model element behind a part node, not just its symbol. It does this by replacing the
 * delete step of DeleteViewCmd with a call to the block service's DeleteElement operation on the
 * node's Part. The confirmation caption and question are localized and fall back to English when
 * no translation resolves. This command sits at menu position 900 and is not marked as a popup
 * command.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(900)]
    public class PartNodeViewDeleteCommand : DeleteViewCmd<PartNodeViewModel>
    {
		protected override bool GetExecuteAsync(PartNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(PartNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(PartNodeViewModel contextViewModel, object contextView)
        {
            string cmdConfirmCaption =
                (string) (object) LocalizationService.Localize("PartNodeViewDeleteCommand_ConfirmCaption");
            // A leading "@" marks an unresolved localization key, which triggers the fallback
            // caption.
            if (cmdConfirmCaption.StartsWith("@"))
            {
                cmdConfirmCaption = "Delete element";
            }

            return cmdConfirmCaption;
        }

        protected override string GetConfirmQuestion(PartNodeViewModel contextViewModel, object contextView)
        {
            string cmdConfirmQuestion =
                (string) (object) LocalizationService.Localize("PartNodeViewDeleteCommand_ConfirmQuestion");
            if (cmdConfirmQuestion.StartsWith("@"))
            {
                cmdConfirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The part's name fills {0}.
            return string.Format(cmdConfirmQuestion, contextViewModel.Part.Name);
        }

        /// <summary>
        /// The executeAsync argument is not consulted, because DeleteElement always requests
        /// asynchronous execution.
        /// </summary>
        public override void DeleteViewModel(PartNodeViewModel contextViewModel, bool executeAsync)
        {
            DeleteElement(contextViewModel.Part);
        }

        private void DeleteElement(PartNodePartViewModel viewModel)
        {
            var executeOperationAsync = true;
            var inputModels = new List<ViewModel>();

            // Runs DeleteElement on the block service with the part view model in both model
            // positions and an empty input list.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "DeleteElement", viewModel, viewModel, inputModels, executeOperationAsync);
        }
    }
}
