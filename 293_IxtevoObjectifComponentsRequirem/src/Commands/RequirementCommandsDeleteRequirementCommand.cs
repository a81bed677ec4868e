/*
 * Deletes a requirement through the generic delete command. It supplies localized confirmation
 * texts and resolves the element name, with or without its references, from the context view model
 * for DevianceContextEntityId. DeleteWithReferencesCheck is fixed to true, next to the override
 * that returns the name together with its references. GetExecuteAsync, CanExecute and Execute only
 * forward to the base class.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    public class RequirementCommandsDeleteRequirementCommand : GenericDeleteViewCmd
    {
        #region Overrides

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
            var confirmCaption = LocalizationService.Localize("RequirementCommandsDeleteRequirementCommand_ConfirmCaption");
            // Any localized text that begins with "@" is swapped for the built-in English caption.
            // A lookup result such as "@SomeKey" is therefore never shown as the caption.
            if (confirmCaption.StartsWith("@")) confirmCaption = "Delete Requirement";
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("RequirementCommandsDeleteRequirementCommand_ConfirmQuestion");
            // Same "@" fallback as the caption, here for the question text.
            if (confirmQuestion.StartsWith("@")) confirmQuestion = "Are you sure you want to delete the requirement?";
            return confirmQuestion;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName( ViewModel contextViewModel, out string elementName)
        {
            // Both name lookups key on DevianceContextEntityId, so the name shown and the
            // references found belong to the same entity.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);                    
        }

        /// <summary>
        /// A constant true, so the command always reports that references are to be checked before
        /// deleting.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get => true; }
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences( DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
        #endregion Overrides
    }
}
