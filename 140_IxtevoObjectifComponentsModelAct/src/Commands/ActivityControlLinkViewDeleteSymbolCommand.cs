/*
 * Removes a control link symbol after confirmation, reusing the generic delete command flow. It
 * differs from the plain delete command in its "Remove" wording and popup flag, and it keeps the
 * base DeleteViewModel, so the base decides what is deleted for the link view model. The overrides
 * that only call base keep the inherited sync/async choice and enablement rule.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// PopupCommand and position 2000 place this entry ahead of the position 2100 delete command
    /// for the same link type.
    /// </summary>
    [CommandPosition(2000)]
    [PopupCommand]
    public class ActivityControlLinkViewDeleteSymbolCommand : DeleteViewCmd<ActivityControlLinkViewModel>
    {

        protected override bool GetExecuteAsync(ActivityControlLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityControlLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        
        protected override String GetConfirmCaption(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            // Null from the lookup becomes an empty string through the concatenation; text
            // starting with "@" counts as an unresolved key and gets the English fallback.
            String result = "" + LocalizationService.Localize("ActivityControlLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Remove element";
            }

            return result;
        }

        protected override String GetConfirmQuestion(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            // The chosen text is formatted with ActivityFlow.Name, so it needs a {0} placeholder;
            // "Are you sure you want to remove {0}?" becomes "Are you sure you want to remove
            // approve?" for a flow named "approve".
            String result = "" +LocalizationService.Localize("ActivityControlLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Are you sure you want to remove {0}?";
            }

            return string.Format(result, contextViewModel.ActivityFlow.Name);
        }

        public override void Execute(ActivityControlLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
