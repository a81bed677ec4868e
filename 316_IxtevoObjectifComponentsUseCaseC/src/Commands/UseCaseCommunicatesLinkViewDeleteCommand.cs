using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    ///     Command for deleting a UseCaseCommunicatesLinkView together with its relationship.
    /// </summary>
    [CommandPosition(2000)]
    public class UseCaseCommunicatesLinkViewDeleteCommand : DeleteViewCmd<UseCaseCommunicatesLinkViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" falls back to the English caption.
        /// </summary>
        protected override string GetConfirmCaption(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseCommunicatesLinkViewDeleteCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// {0} receives the name of the communicates relationship behind the link.
        /// </summary>
        protected override string GetConfirmQuestion(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseCommunicatesLinkViewDeleteCommand_ConfirmQuestion";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Are you sure you want to delete {0}?";

            return string.Format(name, contextViewModel.CommunicatesRelationship.Name);
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        public override bool CanExecute(UseCaseCommunicatesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <param name="contextView">Context view which the command was invoked from.</param>
        public override void Execute(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Deletes the given view model.
        /// </summary>
        /// <param name="contextViewModel">View model to delete.</param>
        /// <param name="executeAsync">True to delete the only the view model asynchronously; otherwise false.</param>
        public override void DeleteViewModel(UseCaseCommunicatesLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.CommunicatesRelationship, executeAsync);
        }
    }
}
