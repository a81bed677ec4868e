namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Globalization;

    /// <summary>
    /// Delete command for a requirement diagram reference, with its own localized caption and
    /// question.
    /// </summary>
    [CommandPosition(600)]
    public class RequirementsDiagramReferenceViewDeleteCommand : DeleteViewCmd<RequirementsDiagramReferenceViewModel>
    {
        /// <summary>
        /// Tests if the command can be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <returns>The value of the base implementation.</returns>
        protected override bool GetExecuteAsync(RequirementsDiagramReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Test if the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">RequirementsDiagramReferenceViewModel.</param>
        /// <returns>true if the command can be executed.</returns>
        public override bool CanExecute(RequirementsDiagramReferenceViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        ///  Gets message box title text.
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>The localized string "Delete Requirement Diagram Reference".</returns>
        protected override string GetConfirmCaption(RequirementsDiagramReferenceViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("RequirementsDiagramReferenceViewDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken as an unresolved localization key; the English
            // caption is used.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Delete Requirement Diagram Reference";
            }

            return result;
        }

        /// <summary>
        /// Gets the message box text.
        /// </summary>
        /// <param name="contextViewModel">RequirementsDiagramReferenceViewModel</param>
        /// <param name="contextView">contextView</param>
        /// <returns>The localized string</returns>
        protected override string GetConfirmQuestion(RequirementsDiagramReferenceViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("RequirementsDiagramReferenceViewDeleteCommand_ConfirmQuestion");
            // If the key is unresolved, the English template with {0} is used.
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Are you sure you want to delete the requirement diagram reference {0}?";
            }

            // {0} is replaced with the name of the reference.
            return string.Format(result, contextViewModel.Name);
        }

        /// <summary>
        /// View Model Command Execution.
        /// </summary>
        /// <param name="contextViewModel">contextViewModel</param>
        /// <param name="contextView">contextView</param>
        public override void Execute(RequirementsDiagramReferenceViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
