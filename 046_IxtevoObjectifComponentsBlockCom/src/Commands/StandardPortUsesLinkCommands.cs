/*
 * Two delete commands for the link view model of the StandardPortUses relation, following the same
 * pattern as the StandardPortRealizes pair. Both commands localize their confirmation caption and
 * question and use fixed English text when the localized result starts with "@". The popup symbol
 * command at position 1200 leaves deletion to DeleteViewCmd. The command at 1100 routes deletion
 * through ViewModelService with the link's StandardPortUsesRelationship.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Apart from the two confirmation texts, every member forwards straight to DeleteViewCmd.
    /// </summary>
    [CommandPosition(1200)]
    [PopupCommand()]
    public class StandardPortUsesLinkViewDeleteSymbolCommand : DeleteViewCmd<StandardPortUsesLinkViewModel>
    {
        public override bool CanExecute(StandardPortUsesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(StandardPortUsesLinkViewModel contextViewModel, object contextView)
        {
            // Falls back to "Remove element" whenever the localized caption starts with "@".
            string result = LocalizationService.Localize("StandardPortUsesLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Remove element";
            return result;
        }
        protected override string GetConfirmQuestion(StandardPortUsesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortUsesLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@")) result = "Are you sure you want to remove the relation from diagram?";
            return result;
        }
        public override void Execute(StandardPortUsesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override bool GetExecuteAsync(StandardPortUsesLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
    /// <summary>
    /// This command overrides DeleteViewModel, so what gets deleted depends on the relationship
    /// property and not only on the base class.
    /// </summary>
    [CommandPosition(1100)]
    public class StandardPortUsesLinkViewDeleteCommand : DeleteViewCmd<StandardPortUsesLinkViewModel>
    {
        public override bool CanExecute(StandardPortUsesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(StandardPortUsesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortUsesLinkViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Delete element";
            return result;
        }
        protected override string GetConfirmQuestion(StandardPortUsesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortUsesLinkViewDeleteCommand_ConfirmQuestion");
            // A localized question beginning with "@" is replaced by this fixed sentence, which is
            // returned without formatting.
            if (result.StartsWith("@")) result = "Are you sure you want to remove this relation from diagram?";
            return result;
        }
        public override void DeleteViewModel(StandardPortUsesLinkViewModel contextViewModel, bool executeAsync)
        {
            // Deletes the relationship view model exposed by the link, forwarding executeAsync and
            // passing null as the third argument to ViewModelService.DeleteViewModel.
            ViewModelService.DeleteViewModel(contextViewModel.StandardPortUsesRelationship, executeAsync, null);
        }
        protected override bool GetExecuteAsync(StandardPortUsesLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
