/*
 * Deletes a pattern through the generic delete command, supplying localized confirmation texts
 * with English fallbacks. DeleteWithReferencesCheck returns true, and
 * TryGetElementNameAndReferences supplies the element name together with the list of referencing
 * elements. Both name lookups go through view model extensions keyed by DevianceContextEntityId.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    public class PatternCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var localizedCaption = LocalizationService.Localize("PatternCommandsDeleteCommand_ConfirmCaption");
            // A localized text starting with "@" is treated as unresolved and replaced by the
            // fixed English caption. Any other text, such as "Remove pattern", is returned
            // unchanged.
            return localizedCaption.StartsWith("@") ? "Delete Pattern" : localizedCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var localizedQuestion = LocalizationService.Localize("PatternCommandsDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies to the question: an unresolved text falls back to the
            // fixed English sentence.
            return localizedQuestion.StartsWith("@") ? "Are you sure you want to delete the pattern?" : localizedQuestion;
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Both lookups use DevianceContextEntityId rather than the view model's own EntityId.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
