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
    /// QueryTypeCommandsDeleteCommand
    /// </summary>
    [CommandPosition(200), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryType")]
    public class QueryTypeCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Returns false, if the Delete Command can NOT NOT NOT be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>false, if the Delete Command can NOT NOT NOT be executed asynchronously.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // The base class decides asynchronous deletion.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Returns true, if the Delete Command is enabled, false otherwise.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>True, if the Delete Command is enabled, false otherwise.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Enablement follows the base rules.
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
            // An unresolved key comes back prefixed with "@"; that prefix is detected below.
            string caption = LocalizationService.Localize("QueryTypeCommandsDeleteCommand_ConfirmCaption");
            // The fallback caption replaces the raw key when no translation exists.
            if (caption.StartsWith("@"))
            {
                // Used only when the localized caption is missing.
                caption = "Delete Query Type?";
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
            // Same "@" rule as the caption marks a missing translation.
            var question = LocalizationService.Localize("QueryTypeCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                // Used only when the localized question is missing.
                question = "Are you sure you want to delete the query type?";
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
            // The name is looked up for DevianceContextEntityId, not taken from the context view
            // model.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Gets a value indicating whether the deletion command should check for references.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                // Always true, so references to the query type are checked before it is deleted.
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
            // Supplies the name and referring elements shown before deletion, looked up for
            // DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
