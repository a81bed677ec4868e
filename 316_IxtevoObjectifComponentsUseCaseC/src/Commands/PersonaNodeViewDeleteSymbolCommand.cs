namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Deletes the persona node.
    /// </summary>
    [CommandPosition(600)]
    [PopupCommand()]
    public class PersonaNodeViewDeleteSymbolCommand : DeleteViewCmd<PersonaNodeViewModel>
    {
        /// <summary>
        /// Gets a value indicating whether [get execute asynchronous].
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if ok; otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(PersonaNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>Determines whether this instance can execute the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context view model; otherwise, <c>false</c>.</returns>
        public override bool CanExecute(PersonaNodeViewModel contextViewModel)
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
        protected override string GetConfirmCaption(PersonaNodeViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is treated as an unresolved localization key, so the
            // caption falls back to built-in English text.
            string confirmCaption = LocalizationService.Localize("PersonaNodeViewDeleteSymbolCommand_ConfirmCaption");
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
        protected override string GetConfirmQuestion(PersonaNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("PersonaNodeViewDeleteSymbolCommand_ConfirmQuestion");
            // Same "@" rule as the caption: an unresolved key falls back to an English question
            // that still has a {0} placeholder.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The fallback and any localized text must keep exactly one {0} slot; a localized
            // string with {1} or more would make string.Format throw. Example: "Are you sure you
            // want to delete {0}?" with name "Buyer" gives "Are you sure you want to delete
            // Buyer?".
            return string.Format(confirmQuestion, contextViewModel.Persona.PersonaName);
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
        public override void Execute(PersonaNodeViewModel contextViewModel, object contextView)
        {
            // Only the symbol is removed through the base delete; DeleteViewModel is not
            // overridden, so the persona element itself is left to the base behaviour.
            base.Execute(contextViewModel, contextView);
        }
    }
}
