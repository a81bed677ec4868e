/*
 * Ties the shared apply-pattern command extension to document entities. It supplies the type id
 * that selected ids must match, and the localized header used when the context view model is a
 * different element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Extensions
{
    public class ApplyDocumentPatternDynamicCommandExtension : ApplyPatternDynamicCommandExtensionBase
    {
        private const string DevianceSubMenuNameLocalizationKey = "DynamicMenuHeader_ApplyPatternDocument";

        private const string DocumentEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document";

        public override string EntityType
        {
            get { return DocumentEntityTypeId; }
        }

        public override string DevianceSubMenuName
        {
            get { return LocalizationService.Localize(ApplyDocumentPatternDynamicCommandExtension.DevianceSubMenuNameLocalizationKey); }
        }
    }
}
