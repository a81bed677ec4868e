using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    ///     Command for deleting the symbol of a UseCaseCommunicatesLinkView.
    /// </summary>
    [CommandPosition(1900)]
    [PopupCommand]
    public class UseCaseCommunicatesLinkViewDeleteSymbolCommand : DeleteViewCmd<UseCaseCommunicatesLinkViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" falls back to the English caption.
        /// </summary>
        protected override string GetConfirmCaption(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseCommunicatesLinkViewDeleteSymbolCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// {0} receives the communicates relationship name. The base command deletes only the
        /// symbol, because DeleteViewModel is not overridden here.
        /// </summary>
        protected override string GetConfirmQuestion(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseCommunicatesLinkViewDeleteSymbolCommand_ConfirmQuestion";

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
    }
}
