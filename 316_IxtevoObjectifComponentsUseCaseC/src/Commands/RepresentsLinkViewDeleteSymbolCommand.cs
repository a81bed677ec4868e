namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Deletes the represents symbol.
    /// </summary>
    [CommandPosition(700)]
    [PopupCommand()]
    public class RepresentsLinkViewDeleteSymbolCommand : DeleteViewCmd<RepresentsLinkViewModel>
    {
        /// <summary>
        /// Gets a value indicating whether [get execute asynchronous].
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(RepresentsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>Determines whether this instance can execute the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context view model; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(RepresentsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }



        /// <summary>
        /// Gets the confirmation message caption
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="contextView">
        /// The view object.
        /// </param>
        /// <returns>The <see cref="string"/>.</returns>
        protected override string GetConfirmCaption(RepresentsLinkViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is treated as an unresolved localization key, so the
            // caption falls back to built-in English text.
            string confirmCaption = LocalizationService.Localize("RepresentsLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }

            return confirmCaption;
        }

        /// <summary>
        /// Gets the confirmation message question
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="contextView">
        /// The view object.
        /// </param>
        /// <returns>The <see cref="string"/>.</returns>
        protected override string GetConfirmQuestion(RepresentsLinkViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("RepresentsLinkViewDeleteSymbolCommand_ConfirmQuestion");
            // An unresolved key falls back to an English question with one {0} placeholder for the
            // relationship name.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The localized question must not use placeholders beyond {0}, or string.Format
            // throws; the name comes from RepresentsRship, which must be set on the link.
            return string.Format(confirmQuestion, contextViewModel.RepresentsRship.RepresentsRshipName);
        }

        /// <summary>
        /// Deletes the item specified
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="contextView">
        /// The view.
        /// </param>
        public override void Execute(RepresentsLinkViewModel contextViewModel, object contextView)
        {
            // This symbol variant keeps the base DeleteViewModel, unlike the relation variant,
            // which deletes the relationship itself.
            base.Execute(contextViewModel, contextView);
        }
    }
}
