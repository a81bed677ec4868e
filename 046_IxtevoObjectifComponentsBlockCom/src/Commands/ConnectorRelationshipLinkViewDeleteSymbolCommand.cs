/*
 * Removes a connector relationship link from the view, offered as a popup command, with a
 * confirmation whose caption and question come from localisation or English fallbacks.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Unlike ConnectorRelationshipLinkViewDeleteCommand, this class does not override
    /// DeleteViewModel, so the base class's deletion of the link view model applies.
    /// </summary>
    [CommandPosition(2300)]
    [PopupCommand]
    public class ConnectorRelationshipLinkViewDeleteSymbolCommand : DeleteViewCmd<ConnectorRelationshipLinkViewModel>
    {
        protected override bool GetExecuteAsync(ConnectorRelationshipLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(ConnectorRelationshipLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        /// <summary>
        /// A localised result starting with "@" is replaced by the English caption "Remove
        /// element".
        /// </summary>
        protected override string GetConfirmCaption(ConnectorRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ConnectorRelationshipLinkViewDeleteSymbolCommand_ConfirmCaption");
            if (result.StartsWith("@"))
                result = ("Remove element");
            return result;
        }
        /// <summary>
        /// Fallback works as for the caption. {0} is filled with the relationship's Name, so a
        /// localised text needs that placeholder.
        /// </summary>
        protected override string GetConfirmQuestion(ConnectorRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ConnectorRelationshipLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
                result = ("Are you sure you want to remove {0}?");
            return string.Format(result, contextViewModel.ConnectorRelationship.Name);
        }
        /// <summary>
        /// Runs the base command unchanged: confirmation from the overrides above, then the base
        /// deletion.
        /// </summary>
        public override void Execute(ConnectorRelationshipLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
