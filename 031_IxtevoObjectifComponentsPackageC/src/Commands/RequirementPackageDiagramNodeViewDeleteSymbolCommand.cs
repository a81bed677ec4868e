using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command needed to delete a RequirementPackageDiagramNode.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_01000)]
    public class RequirementPackageDiagramNodeViewDeleteSymbolCommand : DeleteViewCmd<RequirementPackageDiagramNodeViewModel>
    {
        /// <summary>
        /// Gets the caption of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The caption.</returns>
        protected override string GetConfirmCaption(RequirementPackageDiagramNodeViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" means the key did not resolve, and the English caption is
            // used instead.
            var caption = LocalizationService.Localize("RequirementPackageDiagramNodeViewDeleteSymbolCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }

            return caption;
        }

        /// <summary>
        /// Gets the text of the confirm dialog that gets shown to the user.
        /// </summary>
        /// <param name="contextViewModel">The view model from which the command is executed.</param>
        /// <param name="contextView">The view from which the command is executed.</param>
        /// <returns>The text</returns>
        protected override string GetConfirmQuestion(RequirementPackageDiagramNodeViewModel contextViewModel, object contextView)
        {
            // The question falls back to English text that contains a "{0}" placeholder for the
            // diagram name.
            var caption = LocalizationService.Localize("RequirementPackageDiagramNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to remove {0}?";
            }
            // The placeholder is filled with the diagram's name, not the node's name, so
            // PackageDiagram must be set.
            return string.Format(caption, contextViewModel.PackageDiagram.PackageDiagramName);
        }

        /// <summary>
        ///   Determines whether this command is executable in its current state.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The view model used to execute this command.
        ///   This parameter can be <see langword="null" />,
        ///   if this command does not require any view model.
        /// </param>
        /// <returns>True, if this can be executed; otherwise, false.</returns>
        public override bool CanExecute(RequirementPackageDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        ///   Executes this command.
        /// </summary>
        /// <param name="contextViewModel">
        ///   The view model which should be modified during the command execution.
        ///   This parameter is never <see langword="null" />.
        /// </param>
        /// <param name="contextView">An object representing the active screen at the moment of
        ///   command execution. Example: Window object or user control.
        /// </param>
        public override void Execute(RequirementPackageDiagramNodeViewModel contextViewModel, object contextView)
        {
            // The confirmation and the removal are handled by DeleteViewCmd.
            base.Execute(contextViewModel, contextView);
        }
    }
}
