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
    ///     Command for deleting the symbol of a UseCaseDiagramUseCaseNode.
    /// </summary>
    [CommandPosition(800)]
    [PopupCommand]
    public class UseCaseDiagramUseCaseNodeViewDeleteSymbolCommand : DeleteViewCmd<UseCaseDiagramUseCaseNodeViewModel>
    {
        /// <summary>
        /// A localized value starting with "@" is treated as an unresolved key and replaced by the
        /// English default.
        /// </summary>
        protected override string GetConfirmCaption(UseCaseDiagramUseCaseNodeViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseDiagramUseCaseNodeViewDeleteSymbolCommand_ConfirmCaption";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Delete element";

            return name;
        }

        /// <summary>
        /// The resolved text must contain a {0} placeholder, which receives the use-case name.
        /// </summary>
        protected override string GetConfirmQuestion(UseCaseDiagramUseCaseNodeViewModel contextViewModel, object contextView)
        {
            var resourceName = "UseCaseDiagramUseCaseNodeViewDeleteSymbolCommand_ConfirmQuestion";

            var name = LocalizationService.Localize(resourceName);
            if (name.StartsWith("@")) name = "Are you sure you want to delete {0}?";

            return string.Format(name, contextViewModel.UseCase.UseCaseName);
        }

        /// <summary>
        /// Determines whether the command is executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        protected override bool GetExecuteAsync(UseCaseDiagramUseCaseNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether this command can be executed.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <returns>true if the command can be executed, otherwise false.</returns>
        public override bool CanExecute(UseCaseDiagramUseCaseNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to delete.</param>
        /// <param name="contextView">Context view which the command was invoked from.</param>
        public override void Execute(UseCaseDiagramUseCaseNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
