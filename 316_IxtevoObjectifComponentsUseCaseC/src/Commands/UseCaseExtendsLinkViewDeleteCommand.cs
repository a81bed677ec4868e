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
    ///     Command for deleting a UseCaseExtendsLinkView together with its relationship.
    /// </summary>
    [CommandPosition(2000)]
    public class UseCaseExtendsLinkViewDeleteCommand : DeleteViewCmd<UseCaseExtendsLinkViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" falls back to the English caption.
        /// </summary>
        protected override string GetConfirmCaption(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseExtendsLinkViewDeleteCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// {0} receives the name of the extends relationship behind the link.
        /// </summary>
        protected override string GetConfirmQuestion(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseExtendsLinkViewDeleteCommand_ConfirmQuestion";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Are you sure you want to delete {0}?";

            return string.Format(name, contextViewModel.ExtendsRelationship.Name);
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        public override bool CanExecute(UseCaseExtendsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <param name="contextView">Context view which the command was invoked from.</param>
        public override void Execute(UseCaseExtendsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Deletes the given view model.
        /// </summary>
        /// <param name="contextViewModel">View model to delete.</param>
        /// <param name="executeAsync">True to delete the only the view model asynchronously; otherwise false.</param>
        public override void DeleteViewModel(UseCaseExtendsLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.ExtendsRelationship, executeAsync);
        }
    }
}
