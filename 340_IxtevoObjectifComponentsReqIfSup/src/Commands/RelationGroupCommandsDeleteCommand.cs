using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Module command to delete the selected RelationGroup from database.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    public class RelationGroupCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Gets a value indicating whether execute should be performed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if asynchronous otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        
        /// <summary>
        /// Determines whether this instance can execute the specifued context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <returns>Flag, indicating if the execute method could executed without exceptions.</returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Gets the confirm caption.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        /// <returns>The confirm caption.</returns>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // Localize is assumed to return a string here; a non-string result would make the cast
            // throw.
            var result = LocalizationService.Localize("RelationGroupCommandsDeleteCommand_ConfirmCaption");
            // A result starting with "@" is treated as a missing translation, and the English
            // caption is used instead.
            if (result.StartsWith("@"))
            {
                result = "Delete Relation Group";
            }

            return result;
        }

        /// <summary>
        /// Gets the question of the confirm box.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        /// <returns>The question.</returns>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var result = LocalizationService.Localize("RelationGroupCommandsDeleteCommand_ConfirmQuestion");
            // Same rule as the caption: an "@" prefix falls back to the built-in English question.
            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete the relation group?";
            }

            return result;
        }

        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Tries to get the name of the element.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns><c>True</c> if the name could be evaluated.</returns>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up by the context entity id, not from the view model's own
            // selection.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Gets a value indicating whether element referential integrity check should be performed on delete.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                // Always true, so references to the relation group are checked and listed before
                // deletion.
                return true;
            }
        }

        /// <summary>
        /// Tries to get the name of the element and name and stereotype of all references to it.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="referenceNameWithStereoType">The names and stereotypes of all references.</param>
        /// <returns>True, if the information could be found.</returns>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Supplies the element name and every referencing element's name and stereotype for
            // the reference check on delete.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
