namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Deletes the represents relation.
    /// </summary>
    [CommandPosition(800)]
    public class RepresentsLinkViewDeleteRelationCommand : DeleteViewCmd<RepresentsLinkViewModel>
    {
        /// <summary>
        /// Gets a value indicating whether [get execute asynchronous].
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(RepresentsLinkViewModel contextViewModel)
        {
            // Asynchronous execution is decided by the base class; the same flag is later passed
            // into DeleteViewModel.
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
            string confirmCaption = LocalizationService.Localize("RepresentsLinkViewDeleteRelationCommand_ConfirmCaption");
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
            string confirmQuestion = LocalizationService.Localize("RepresentsLinkViewDeleteRelationCommand_ConfirmQuestion");
            // An unresolved key falls back to an English question with one {0} placeholder for the
            // relationship name.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The name is read from RepresentsRship, so the link must still have its relationship
            // when the prompt is built.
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
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>The delete view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="executeAsync">The execute async.</param>
        public override void DeleteViewModel(RepresentsLinkViewModel contextViewModel, bool executeAsync)
        {
            // Deletes the underlying RepresentsRship rather than the link view model, so the
            // relation is removed from the model and not only from this diagram. The base
            // asynchronous flag is passed through unchanged.
            ViewModelService.DeleteViewModel(contextViewModel.RepresentsRship, executeAsync);
        }
    }
}
