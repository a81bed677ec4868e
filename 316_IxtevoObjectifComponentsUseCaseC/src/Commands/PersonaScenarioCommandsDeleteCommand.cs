/*
 * Deletes a persona scenario. It supplies the localised confirmation caption and question, each
 * with an English fallback, and looks up the element name and its references for
 * DevianceContextEntityId. DeleteWithReferencesCheck returns true, so the base delete flow
 * receives a set reference-check flag. Execution, the can-execute test and the async choice are
 * left to the base class.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    public class PersonaScenarioCommandsDeleteCommand
        : GenericDeleteViewCmd
    {

        #region Command

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var confMessage = LocalizationService.Localize("PersonaScenarioCommandsDeleteCommand_ConfirmCaption");
            
            // A result starting with "@" is treated as having no usable translation and is
            // replaced by an English caption. Any other text is used as it is. For example, an
            // input of "@PersonaScenarioCommandsDeleteCommand_ConfirmCaption" yields "Delete
            // Persona Scenario".
            if(confMessage.StartsWith("@"))
            {
                confMessage = "Delete Persona Scenario";
            }
            
            return confMessage;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confMessage = LocalizationService.Localize("PersonaScenarioCommandsDeleteCommand_ConfirmQuestion");
            
            // The question uses the same "@" fallback rule as the caption.
            if(confMessage.StartsWith("@"))
            {
                confMessage = "Are you sure you want to delete the persona scenario?";
            }
            
            return confMessage;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is looked up for DevianceContextEntityId rather than the view model's own
            // EntityId, matching the reference lookup below.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// delete the item even if it is referenced by others
        ///                    with or without warning of the references it will be removed from.
        /// delete the item only if it is not referenced by others 
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // A single call fills both the name and the reference list for the same entity id, so
            // the two stay consistent with each other.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

        #endregion

    }
}
