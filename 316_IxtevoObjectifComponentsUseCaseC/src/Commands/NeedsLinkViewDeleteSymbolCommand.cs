namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Deletes the needs symbol.
    /// </summary>
    [CommandPosition(1100)]
    [PopupCommand()]
    public class NeedsLinkViewDeleteSymbolCommand : DeleteViewCmd<NeedsLinkViewModel>
    {
        /// <summary>
        /// Gets a value indicating whether [get execute asynchronous].
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(NeedsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>Determines whether this instance can execute the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context view model; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(NeedsLinkViewModel contextViewModel)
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
        protected override string GetConfirmCaption(NeedsLinkViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is treated as an unresolved localization key; this
            // command's fallback caption ends in a question mark, unlike its siblings.
            string confirmCaption = LocalizationService.Localize("NeedsLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element?";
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
        protected override string GetConfirmQuestion(NeedsLinkViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("NeedsLinkViewDeleteSymbolCommand_ConfirmQuestion");
            // The fallback wording here is "Do you really want to delete {0}?", which differs from
            // the sibling commands; it still has one {0} slot.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Do you really want to delete {0}?";
            }

            // Example: "Do you really want to delete {0}?" with name "Needs1" gives "Do you really
            // want to delete Needs1?". Any placeholder above {0} in localized text throws.
            confirmQuestion = string.Format(confirmQuestion, contextViewModel.NeedsRship.NeedsRshipName);
            return confirmQuestion;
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
        public override void Execute(NeedsLinkViewModel contextViewModel, object contextView)
        {
            // This symbol variant keeps the base DeleteViewModel, so the NeedsRship is not deleted
            // here.
            base.Execute(contextViewModel, contextView);
        }
    }
}
