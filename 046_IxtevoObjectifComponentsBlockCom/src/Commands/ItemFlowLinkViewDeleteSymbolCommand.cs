/*
 * Offers removal of an item flow link, with its own localization keys and "Remove" fallback texts
 * when a lookup starts with "@". The confirmation question names the relationship. Unlike the
 * delete command, it does not override DeleteViewModel, and Execute only forwards to the
 * DeleteViewCmd base, which decides what is removed and how.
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
    [CommandPosition(2300)]
    public class ItemFlowLinkViewDeleteSymbolCommand : DeleteViewCmd<ItemFlowLinkViewModel>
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
            string caption = LocalizationService.Localize("ItemFlowLinkViewDeleteSymbolCommand_ConfirmCaption");
            // A result starting with "@" means no translation, so "Remove element" is used.
            if (caption.StartsWith("@"))
            {
                caption = "Remove element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("ItemFlowLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to remove {0}?";
            }
            // For a relationship named "Fuel" the fallback reads "Are you sure you want to remove
            // Fuel?". ItemFlowRelationship must not be null.
            return String.Format(question, contextViewModel.ItemFlowRelationship.Name);
        } 
        
        public override void Execute(ItemFlowLinkViewModel contextViewModel, object contextView)
        {
            // Confirmation and removal are left entirely to the base class.
            base.Execute(contextViewModel, contextView);
        }               
    }
}
