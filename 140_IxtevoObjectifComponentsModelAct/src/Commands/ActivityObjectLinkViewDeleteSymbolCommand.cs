/*
 * Removes an object link symbol after confirmation through the generic delete command, using
 * "Remove" wording and a popup entry. It keeps the base DeleteViewModel, so the base decides what
 * is deleted for the link view model. Its other overrides only call the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// PopupCommand and position 2000 place this entry ahead of the position 2100 delete command
    /// for object links.
    /// </summary>
    [CommandPosition(2000)]
    [PopupCommand]
    public class ActivityObjectLinkViewDeleteSymbolCommand : DeleteViewCmd<ActivityObjectLinkViewModel>
    {
        protected override bool GetExecuteAsync(ActivityObjectLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityObjectLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        
        protected override string GetConfirmCaption(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            // The concatenation makes a null lookup an empty string; a result starting with "@" is
            // treated as an unresolved key and replaced by "Remove element".
            string result = "" + LocalizationService.Localize("ActivityObjectLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@"))
            {
                result = "Remove element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            // The text is formatted with ActivityFlow.Name, so a flow named "feed" yields "Are you
            // sure you want to remove feed?" with the fallback.
            string result = "" + LocalizationService.Localize("ActivityObjectLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to remove {0}?";
            }

            return string.Format(result, contextViewModel.ActivityFlow.Name);
        }

        public override void Execute(ActivityObjectLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
