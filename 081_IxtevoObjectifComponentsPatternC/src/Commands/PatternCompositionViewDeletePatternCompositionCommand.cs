/*
 * Deletes a pattern composition after a confirmation prompt. GetExecuteAsync, CanExecute and
 * Execute only forward to DeleteViewCmd, so this class changes just the caption and the question
 * shown in that prompt.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(500)]
    public class PatternCompositionViewDeletePatternCompositionCommand : DeleteViewCmd<PatternCompositionViewModel>
    {
        /// <inheritdoc />
        protected override bool GetExecuteAsync(PatternCompositionViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(PatternCompositionViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <inheritdoc />
        protected override string GetConfirmCaption(PatternCompositionViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("PatternCompositionViewDeleteCommand_ConfirmCaption");
            // A localized value beginning with "@" is treated as an unresolved key, and the
            // hard-coded English caption is used instead.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }

            return caption;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(PatternCompositionViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("PatternCompositionViewDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies to the question, whose fallback keeps a {0} placeholder
            // for the composition name.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }

            // Example: for a composition named "Core", the fallback becomes "Are you sure you want
            // to delete Core?"; only the placeholder {0} is supplied.
            return string.Format(question, contextViewModel.Name);
        }

        /// <inheritdoc />
        public override void Execute(PatternCompositionViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
