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
    ///     Command for deleting the symbol of a UseCaseDiagramActorNode.
    /// </summary>
    [CommandPosition(700)]
    [PopupCommand]
    public class UseCaseDiagramActorNodeViewDeleteSymbolCommand : DeleteViewCmd<UseCaseDiagramActorNodeViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" is treated as an unresolved key, and the English
        /// caption is used instead.
        /// </summary>
        protected override string GetConfirmCaption(UseCaseDiagramActorNodeViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseDiagramActorNodeViewDeleteSymbolCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// The resolved text is a format string, and {0} receives the actor name.
        /// </summary>
        protected override string GetConfirmQuestion(UseCaseDiagramActorNodeViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseDiagramActorNodeViewDeleteSymbolCommand_ConfirmQuestion";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Are you sure you want to delete {0}?";

            return string.Format(name, contextViewModel.Actor.ActorName);
        }

        /// <summary>
        /// Determines whether the command is executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        protected override bool GetExecuteAsync(UseCaseDiagramActorNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        public override bool CanExecute(UseCaseDiagramActorNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <param name="contextView">Context view which the command was invoked from.</param>
        public override void Execute(UseCaseDiagramActorNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
