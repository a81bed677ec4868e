using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Deletion of a port, after a confirmation and a reference check.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    public class StandardPortCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Returns the boolean flag indicating whether the delete operation will be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <returns>True or False.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Determines whether this instance can execute the specified context model.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context model; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Get the localized caption of the confirm dialog.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="contextView">Context view that does the command.</param>
        /// <returns>Caption</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localized text starting with "@" is treated as a missing key, so a built-in
            // English text is used.
            var caption = LocalizationService.Localize("StandardPortCommandsDeleteCommand_ConfirmCaption");

            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }

            return caption;
        }

        /// <summary>
        /// Get the localized question of the confirm dialog.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="contextView">Context view that does the command.</param>
        /// <returns>Question</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("StandardPortCommandsDeleteCommand_ConfirmQuestion");

            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }

            // Diagram nodes carry the port name on their inner view model; other contexts fall
            // back to TryGetName.
            var name = contextViewModel is StandardPortNodeViewModel ? (contextViewModel as StandardPortNodeViewModel).StandardPort.Name :
                contextViewModel is StandardPortPartNodeViewModel ? (contextViewModel as StandardPortPartNodeViewModel).StandardPortPart.StandardPortName :
                contextViewModel.TryGetName();

            // The question holds a {0} placeholder; a null name is shown as "Standard-Port".
            return string.Format(question, name ?? "Standard-Port");
        }


        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="contextView">Context view that does the command.</param>
        /// <remarks>
        /// Should be overridden by commands which implement <see cref="IAsyncViewModelCommand"/>
        /// or <see cref="IDirectViewModelCommand"/>.
        /// </remarks>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);            
        }

        /// <summary>
        /// Delete viewModel.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="executeAsync">Asynchronously or not.</param>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            // The element is deleted by DevianceContextEntityId, not by the context view model, so
            // deleting from a diagram node removes the port itself.
            SimpleElementViewModel viewModel = new SimpleElementViewModel();
            viewModel.Init(DevianceContextEntityId);

            // No input or parent view models are passed; the service works from the id alone.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
                "DeleteElement",
                viewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync);
        }

        /// <summary>
        /// Try to get the name of the subject to be deleted.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="elementName">When this method returns, contains the <see cref="string"/>,
        /// if item name was retrieved successfully, otherwise empty string.</param>
        /// <returns>True if the subject name could be retrieved.</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Name lookups use the same id as the deletion so the confirmation names what is
            // deleted.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        public override bool DeleteWithReferencesCheck
        {
            get
            {
                // Always true, so the base checks references before deleting.
                return true;
            }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Supplies the references listed in the check, each with its stereotype.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
