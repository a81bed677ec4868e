namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Globalization;

    /// <summary>
    ///  Supports the deletion of an existing RequirementSatisfiedByViewModel view.
    /// </summary>
    [CommandPosition(500)]
    public class RequirementSatisfiedByViewDeleteCommand : DeleteViewCmd<RequirementSatisfiedByViewModel>
    {
        /// <summary>
        /// Checks execution status of command.
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <returns>execution status</returns>
        protected override bool GetExecuteAsync(RequirementSatisfiedByViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Checks whether the command can be executed.
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <returns>boolean to indicate whether command can execute or not</returns>
        public override bool CanExecute(RequirementSatisfiedByViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Confirmation header
        /// </summary>
        /// <param name="contextViewModel">context ViewModel</param>
        /// <param name="contextView">context view</param>
        /// <returns>confirmation text</returns>
        protected override string GetConfirmCaption(RequirementSatisfiedByViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" means the caption has no translation, so the English
            // caption is used.
            string result = LocalizationService.Localize("RequirementSatisfiedByViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Delete element";
            }

            return result;
        }

        /// <summary>
        ///  Returns the question confirmation to delete a satisfied-by relation.
        /// </summary>
        /// <param name="contextViewModel">RequirementSatisfiedByViewModel to be deleted.</param>
        /// <param name="contextView">contextView</param>
        /// <returns>Localized confirmation question</returns>
        protected override string GetConfirmQuestion(RequirementSatisfiedByViewModel contextViewModel, object contextView)
        {
            // An unresolved key falls back to the English template with one {0} placeholder.
            string result = LocalizationService.Localize("RequirementSatisfiedByViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@", true, CultureInfo.CurrentCulture))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // {0} is replaced with the relation's own Name.
            return string.Format(result, contextViewModel.Name);
        }

        /// <summary>
        /// View model command execution.
        /// </summary>
        /// <param name="contextViewModel">context view model</param>
        /// <param name="contextView">context view</param>
        public override void Execute(RequirementSatisfiedByViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
