/*
 * Deletes the item flow relationship behind a diagram link after the user confirms. Caption and
 * question are looked up by localization key, with English fallbacks when the result starts with
 * "@". The question is formatted with the relationship's Name. Execute confirms and then deletes
 * asynchronously. It passes ItemFlowRelationship, not the link view model, to
 * ViewModelService.DeleteViewModel.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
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
    [CommandPosition(2200)]
    public class ItemFlowLinkViewDeleteCommand : DeleteViewCmd<ItemFlowLinkViewModel>
    {
        protected override bool GetExecuteAsync(ItemFlowLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ItemFlowLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("ItemFlowLinkViewDeleteCommand_ConfirmCaption");
            // A localized string starting with "@" is taken as a missing translation and replaced
            // by the English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("ItemFlowLinkViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
            // "{0}" receives the relationship's Name. For a flow named "Fuel" the fallback reads
            // "Are you sure you want to delete Fuel?". ItemFlowRelationship must not be null here.
            return String.Format(question, contextViewModel.ItemFlowRelationship.Name);
        }

        public override void Execute(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            // Declining deletes nothing. An accepted deletion always runs asynchronously.
            if (Confirm(contextViewModel, contextView))
            {
                DeleteViewModel(contextViewModel, true);
            }
        }

        public override void DeleteViewModel(ItemFlowLinkViewModel contextViewModel, bool executeAsync)
        {
            // The semantic relationship is deleted, not just the link view.
            ViewModelService.DeleteViewModel(contextViewModel.ItemFlowRelationship, executeAsync);
        }
    }
}
