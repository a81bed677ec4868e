#region Using

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceCommandsDeleteCommand
    /// </summary>
    [CommandPosition(200), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")]
    public class QueryInstanceCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Returns false, if the Delete Command can NOT NOT NOT be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>false, if the Delete Command can NOT NOT NOT be executed asynchronously.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // The base class decides whether deletion runs asynchronously.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Returns true, if the Delete Command is enabled, false otherwise.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>True, if the Delete Command is enabled, false otherwise.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Enablement follows the base rules unchanged.
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gets the Delete Command confirm caption.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        /// <returns>The Delete Command confirm caption.</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A key that has no translation comes back starting with "@", which is what the check
            // below relies on.
            string caption = LocalizationService.Localize("QueryInstanceCommandsDeleteCommand_ConfirmCaption");
            // A leading "@" means the lookup failed, so a fixed English caption is shown instead
            // of the raw key.
            if (caption.StartsWith("@"))
            {
                // Fallback used only when the localized caption is missing.
                caption = "Delete Query?";
            }

            return caption;
        }

        /// <summary>
        /// Gets the Delete Command confirm question.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        /// <returns>The Delete Command confirm question.</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Same fallback rule as the caption: an "@" prefix marks an unresolved key.
            var question = LocalizationService.Localize("QueryInstanceCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                // Fallback used only when the localized question is missing.
                question = "Do you really want to delete the query?";
            }

            return question;
        }

        /// <summary>
        /// Executes the Delete Command for the context View Model.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Confirmation and deletion are left to the base class.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Get the name of the element to be deleted.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="elementName">The element name.</param>
        /// <returns>Returns true if the element name was successfully retrieved.</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name comes from the entity identified by DevianceContextEntityId, not from the
            // context view model's own data.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Gets a value indicating whether the deletion command should check for references.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                // Always true, so the user sees what still refers to the query before it is
                // deleted.
                return true;
            }
        }

        /// <summary>
        /// Get the name of the element to be deleted.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="elementName">The element name.</param>
        /// <param name="referenceNameWithStereoType">The list of element with StereoType associates to it</param>
        /// <returns>Returns true if the element name was successfully retrieved.</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Supplies the name and the referring elements shown before deletion, looked up for
            // DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
