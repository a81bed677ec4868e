/*
 * Deletes the generalisation relationship behind a diagram link after the user confirms. Caption
 * and question are looked up by localization key. A result starting with "@" is replaced by a
 * fixed English text. Execute confirms and then deletes asynchronously. The delete does not go
 * through a plain view-model deletion. It runs the validation service operation
 * "DeleteGeneralisationAndValidate" on the link's GeneralisationRelationship semantic model, with
 * no further input models.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1200)]
    public class GeneralisationRelationshipLinkViewDeleteCommand : DeleteViewCmd<GeneralisationRelationshipLinkViewModel>
    {
        protected override bool GetExecuteAsync(GeneralisationRelationshipLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(GeneralisationRelationshipLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("GeneralisationRelationshipLinkViewDeleteCommand_ConfirmCaption");
            // A localized string starting with "@" is taken as a missing translation and replaced
            // by the English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("GeneralisationRelationshipLinkViewDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies to the question.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete this generalisation relationship?";
            }
            // String.Format is called without arguments, so the text is returned as is. Any
            // placeholder such as "{0}" in a localized question makes it throw FormatException.
            return String.Format(question);
        }

        public override void Execute(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
        {
            // Declining the confirmation deletes nothing. An accepted deletion always runs
            // asynchronously.
            if (Confirm(contextViewModel, contextView))
            {
                DeleteViewModel(contextViewModel, true);
            }
        }

        /// <summary>
        /// The target is the semantic GeneralisationRelationship, not the link view model, and it
        /// goes through the validation operation rather than ViewModelService.DeleteViewModel.
        /// </summary>
        public override void DeleteViewModel(GeneralisationRelationshipLinkViewModel contextViewModel, bool executeAsync)
        {
            DeleteGeneralisationAndValidate(contextViewModel.GeneralisationRelationship, executeAsync);
        }

        private void DeleteGeneralisationAndValidate(GeneralisationRelationshipLinkSemanticViewModel viewModel, bool executeAsync)
        {
            // The operation gets no extra input models, so an empty sequence is passed instead of
            // null.
            IEnumerable<ViewModel> inputViewModels = Enumerable.Empty<ViewModel>();

            // The service id and operation name select the operation. The same semantic model
            // fills both view-model argument positions.
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.BlockComponent.BlockServices.ValidationService",
                "DeleteGeneralisationAndValidate",
                viewModel,
                viewModel,
                inputViewModels,
                executeAsync);
        }
    }
}
