/*
 * Supplies the actor-specific parts of a generic delete command: the confirmation caption and
 * question, and lookups of the element's name and its references. The base class
 * GenericDeleteViewCmd runs the delete flow and calls these overrides. Each lookup is keyed by the
 * inherited DevianceContextEntityId. A localized text that starts with "@" is replaced by built-in
 * English.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 100 and registration for IActor entities. Unlike the edit and diagram commands, no
    /// required access right is declared here.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IActor")]
    public class ActorCommandsDeleteActorCommand : GenericDeleteViewCmd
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
            string text = LocalizationService.Localize("ActorCommandsDeleteActorCommand_ConfirmCaption");
            // A localized result that begins with "@" is replaced by the built-in English caption,
            // so such a raw value never reaches the confirmation dialog.
            if (text.StartsWith("@"))
            {
                text = "Delete actor";
            }
            return text;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string text = LocalizationService.Localize("ActorCommandsDeleteActorCommand_ConfirmQuestion");
            // The question text uses the same "@" fallback as the caption.
            if (text.StartsWith("@"))
            {
                text = "Are you sure you want to delete the actor?";
            }
            return text;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }
        
        /// <summary>
        /// Fixed to true for actors. TryGetElementNameAndReferences below fills the element name
        /// and its reference list for this check, both from the same entity id.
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
