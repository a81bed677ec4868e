/*
 * Two delete commands for the link view model of the StandardPortRealizes relation, both built on
 * DeleteViewCmd. Each one reads its confirmation caption and question from a localization key and
 * falls back to fixed English text when the result starts with "@". The symbol command sits at
 * position 1200 and is marked as a popup command. The other command sits at 1100 and replaces
 * DeleteViewModel so that ViewModelService receives the link's relationship view model.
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
    /// Every override here only forwards to DeleteViewCmd, so apart from the confirmation texts it
    /// behaves exactly like the base class.
    /// </summary>
    [CommandPosition(1200)]
    [PopupCommand()]
    public class StandardPortRealizesLinkViewDeleteSymbolCommand : DeleteViewCmd<StandardPortRealizesLinkViewModel>
    {
        public override bool CanExecute(StandardPortRealizesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(StandardPortRealizesLinkViewModel contextViewModel, object contextView)
        {
            // A localized caption beginning with "@" is swapped for the built-in English caption,
            // so that text is never shown as is.
            string result = LocalizationService.Localize("StandardPortRealizesLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Remove element";
            return result;
        }
        protected override string GetConfirmQuestion(StandardPortRealizesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortRealizesLinkViewDeleteSymbolCommand_ConfirmQuestion");
            // The same "@" check applies to the question; this text has no placeholder, so nothing
            // is formatted into it.
            if (result.StartsWith("@")) result = "Are you sure you want to remove the relation from diagram?";
            return result;
        }
        public override void Execute(StandardPortRealizesLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        protected override bool GetExecuteAsync(StandardPortRealizesLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
    /// <summary>
    /// Unlike the symbol command it carries no PopupCommand attribute, and it overrides
    /// DeleteViewModel instead of relying on the base deletion.
    /// </summary>
    [CommandPosition(1100)]
    public class StandardPortRealizesLinkViewDeleteCommand : DeleteViewCmd<StandardPortRealizesLinkViewModel>
    {
        public override bool CanExecute(StandardPortRealizesLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(StandardPortRealizesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortRealizesLinkViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@")) result = "Delete element";
            return result;
        }
        protected override string GetConfirmQuestion(StandardPortRealizesLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("StandardPortRealizesLinkViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@")) result = "Are you sure you want to delete this StandardPortRealizes relationship?";
            return result;
        }
        public override void DeleteViewModel(StandardPortRealizesLinkViewModel contextViewModel, bool executeAsync)
        {
            // Gives ViewModelService the StandardPortRealizesRelationship held by the link rather
            // than the link view model itself, passes executeAsync through unchanged and uses null
            // as the last argument.
            ViewModelService.DeleteViewModel(contextViewModel.StandardPortRealizesRelationship, executeAsync, null);
        }
        protected override bool GetExecuteAsync(StandardPortRealizesLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
