/*
 * Deletes an artifact through the generic delete command. Caption, question, execution and the
 * can-execute check all defer to GenericDeleteViewCmd, except that the confirmation texts come
 * from localization with English fallbacks. The element name and its references are looked up
 * through ViewModelExtension for DevianceContextEntityId. DeleteWithReferencesCheck is fixed at
 * true, alongside an override that returns both the name and the reference list.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    /// <summary>
    /// Registers the command for the Artifact entity type at command position 100.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    public class ArtifactGenericCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// This override, CanExecute and Execute only call the base, so their behaviour is exactly
        /// that of GenericDeleteViewCmd.
        /// </summary>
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
            string confirmCaption = LocalizationService.Localize("ArtifactGenericCommandsDeleteCommand_ConfirmCaption");
            // A localized result that begins with "@" is replaced by the English fallback, so the
            // dialog caption never shows such a value.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete Artifact";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ArtifactGenericCommandsDeleteCommand_ConfirmQuestion");
            // Same fallback rule as the caption: a result starting with "@" gives way to the fixed
            // English question.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the artifact?";
            }
            return confirmQuestion;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Resolves the name of the deviance context entity rather than the context view
            // model's own entity.
            return ViewModelExtension.TryGetElementName(contextViewModel, this.DevianceContextEntityId, out elementName);
        }

        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the element name together with the references shown to the user before a delete
        /// that checks references.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, this.DevianceContextEntityId, out elementName,
                out referenceNameWithStereoType);
        }
    }
}
