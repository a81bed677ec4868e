/*
 * Supplies the persona-specific parts of a generic delete command: the confirmation caption and
 * question, and lookups of the element's name and its references. GenericDeleteViewCmd runs the
 * delete flow and calls these overrides. Every lookup here is keyed by the inherited
 * DevianceContextEntityId. Personas are registered through the Persona wrapper type rather than an
 * entity interface.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 100 and registration for Persona. No required access right is declared.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
    public class PersonaCommandsDeletePersonaCommand : GenericDeleteViewCmd
    {

        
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
            string text = LocalizationService.Localize("PersonaCommandsDeletePersonaCommand_ConfirmCaption");
            // Any localized caption that starts with "@" is swapped for the built-in English
            // caption "Delete Persona".
            if (text.StartsWith("@"))
            {
                text = "Delete Persona";
            }
            return text;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("PersonaCommandsDeletePersonaCommand_ConfirmQuestion");
            // The question text uses the same "@" fallback as the caption.
            if (text.StartsWith("@"))
            {
                text = "Are you sure you want to delete the persona?";
            }
            return text;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Looks up the element name for the confirmation, keyed by the context entity id.
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }
        
        /// <summary>
        /// Fixed to true. TryGetElementNameAndReferences below supplies the element name and its
        /// reference list for this check, both from the same entity id.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }


    }
}
