/*
 * Deletes the connector relationship shown by a link on a diagram, after a confirmation built from
 * localised text with English fallbacks.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The delete step targets the relationship behind the link, not only the link view.
    /// </summary>
    [CommandPosition(2200)]
    public class ConnectorRelationshipLinkViewDeleteCommand : DeleteViewCmd<ConnectorRelationshipLinkViewModel>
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
        /// A localised result that starts with "@" is replaced by the built-in English caption.
        /// </summary>
        protected override string GetConfirmCaption(ConnectorRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ConnectorRelationshipLinkViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@"))
                result = ("Delete element");
            return result;
        }
        /// <summary>
        /// Fallback works as for the caption. The question's {0} is filled with the relationship's
        /// Name, so the localised text must keep that placeholder.
        /// </summary>
        protected override string GetConfirmQuestion(ConnectorRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ConnectorRelationshipLinkViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@"))
                result = ("Are you sure you want to delete {0}?");
            return string.Format(result, contextViewModel.ConnectorRelationship.Name);
        }
        public override void DeleteViewModel(ConnectorRelationshipLinkViewModel contextViewModel, bool executeAsync)
        {
            // Passes the link's ConnectorRelationship rather than the link view model itself, so
            // the relationship is removed instead of only the symbol.
            ViewModelService.DeleteViewModel(contextViewModel.ConnectorRelationship, executeAsync, null);
        }
    }
}
